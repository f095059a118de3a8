/*
 * Casts an object to IHtmlInputElement, throwing InvalidCastException when the object doesn't
 * implement it.
 */
using AngleSharp.Html.Dom;

namespace IxdaRex
{
	internal sealed class DirectoryDesigner
	{
		internal static IHtmlInputElement ReduceMethod(object keywordsList)
		{
			return (IHtmlInputElement)keywordsList;
		}
	}
}
