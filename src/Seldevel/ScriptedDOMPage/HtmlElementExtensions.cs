using AngleSharp.Html.Dom;

namespace Seldevel.ScriptedDOMPage
{
    /// <summary>
    /// The element kinds the control wrappers accept; each gives null for another kind.
    /// </summary>
    public static class HtmlElementExtensions
    {
        public static IHtmlInputElement GetInputElement(this IHtmlElement element)
        {
            return element as IHtmlInputElement;
        }

        public static IHtmlButtonElement GetButtonElement(this IHtmlElement element)
        {
            return element as IHtmlButtonElement;
        }

        public static IHtmlSelectElement GetSelectElement(this IHtmlElement element)
        {
            return element as IHtmlSelectElement;
        }

        public static IHtmlInputElement AsTextBox(this IHtmlElement element)
        {
            return element as IHtmlInputElement;
        }

        public static IHtmlTextAreaElement AsTextArea(this IHtmlElement element)
        {
            return element as IHtmlTextAreaElement;
        }
    }
}
