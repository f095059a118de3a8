using AngleSharp.Html.Dom;

namespace IxdaRex
{
    sealed class ContextDictionary
    {
        /// <summary>
        /// Throws InvalidCastException if the object does not implement the interface; null passes
        /// through.
        /// </summary>
        internal static IHtmlInputElement SplitSymbol(object wrapperCount)
        {
            return (IHtmlInputElement)wrapperCount;
        }
    }
}
