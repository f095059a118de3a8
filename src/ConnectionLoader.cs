/*
 * Returns the object as a CheckableControlHtmlElement, or null when the object has another type.
 */
namespace IxdaRex
{
	internal sealed class ConnectionLoader
	{
		internal static global::Seldevel.ScriptedDOMPage.CheckableControlHtmlElement ReduceMethod(object keywordsList)
		{
			return keywordsList as global::Seldevel.ScriptedDOMPage.CheckableControlHtmlElement;
		}
	}
}
