namespace IxdaRex
{
	internal sealed class ViewLoader
	{
		/// <summary>
		/// Yields null for both null input and objects of another type.
		/// </summary>
		internal static global::Seldevel.ScriptedDOMPage.ButtonControlHtmlElement ReduceMethod(object keywordsList)
		{
			return keywordsList as global::Seldevel.ScriptedDOMPage.ButtonControlHtmlElement;
		}
	}
}
