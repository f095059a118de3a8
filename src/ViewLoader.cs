namespace IxdaRex
{
    class ViewLoader
    {
        internal static Seldevel.ScriptedDOMPage.ButtonControlHtmlElement ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.ScriptedDOMPage.ButtonControlHtmlElement;
        }
    }
}
