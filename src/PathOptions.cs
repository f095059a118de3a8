namespace IxdaRex
{
    internal sealed class PathOptions
    {
        /// <summary>
        /// Soft cast; other elements give null.
        /// </summary>
        internal static AngleSharp.Html.Dom.IHtmlButtonElement ReduceMethod(object keywordsList)
        {
            return keywordsList as AngleSharp.Html.Dom.IHtmlButtonElement;
        }
    }
}
