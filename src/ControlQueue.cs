/*
 * Returns the object as an AngleSharp IHtmlInputElement, or null otherwise.
 */
using AngleSharp.Html.Dom;

namespace IxdaRex
{
	internal sealed class ControlQueue
	{
		internal static IHtmlInputElement ReduceMethod(object keywordsList)
		{
			return keywordsList as IHtmlInputElement;
		}
	}
}
