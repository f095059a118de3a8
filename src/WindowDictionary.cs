namespace IxdaRex
{
    class WindowDictionary
    {
        internal static global::AngleSharp.Html.Dom.IHtmlElement ReduceMethod(object keywordsList)
        {
            return keywordsList as global::AngleSharp.Html.Dom.IHtmlElement;
        }
    }
}
