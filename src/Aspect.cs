/*
 * Casts an object to AngleSharp's IHtmlTextAreaElement with as, yielding null otherwise.
 */
using AngleSharp.Html.Dom;

namespace IxdaRex
{
    internal sealed class Aspect
    {
        internal static IHtmlTextAreaElement ReduceMethod(object keywordsList)
        {
            return keywordsList as IHtmlTextAreaElement;
        }
    }
}
