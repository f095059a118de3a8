/*
 * Wraps an HTML input or textarea element as a text-box control whose text and placeholder are
 * kept in the DOM. Text is read from and written to the element itself, not held in a field.
 * Changes made through the setters and changes seen as DOM mutations raise the same events.
 */
using System;
using System.Linq;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using IxdaRex;

namespace Seldevel.ScriptedDOMPage
{
    public class TextBoxControlHtmlElement : ControlHtmlElement
    {
        /// <summary>
        /// Textareas are accepted at once, and inputs only when their type is text, number,
        /// password or time. Anything else falls through to the throw, for example an input of type
        /// checkbox or a div.
        /// </summary>
        public TextBoxControlHtmlElement(IHtmlElement htmlElement, ConditionProvider invokeOnUIThread) : base(htmlElement, invokeOnUIThread)
        {
            if (HtmlElement.AsTextBox() != null || HtmlElement.AsTextArea() != null)
            {
                if (HtmlElement.AsTextBox() == null) return;
                if (new[] { "text", "number", "password", "time" }.Contains(HtmlElement.AsTextBox().Type)) return;
            }
            throw new ArgumentException("The specified tag is invalid, it may only be an input element with type of text, number, password, or time, a textarea element, or an element with an attribute of data-type with a value of text, number, password, or time.");
        }

        public event Action<TextBoxControlHtmlElement, string> TextChanged;

        public string Text
        {
            get
            {
                // Input text lives in the data-value attribute, not the value attribute. Textarea
                // text is its text content.
                if (HtmlElement.AsTextBox() != null)
                {
                    return HtmlElement.GetAttribute("data-value");
                }
                return HtmlElement.AsTextArea().TextContent;
            }
            set
            {
                // Assigning the current value is a no-op, so no events fire.
                if (Text != value)
                {
                    if (HtmlElement.AsTextBox() != null)
                    {
                        HtmlElement.SetAttribute("data-value", value);
                    }
                    else
                    {
                        HtmlElement.AsTextArea().TextContent = value;
                    }

                    // TextChanged is raised before the general change notification.
                    TextChanged?.Invoke(this, value);
                    RaiseChanged();
                }

            }
        }

        public string Placeholder
        {
            get
            {
                return HtmlElement.GetAttribute("placeholder");
            }
            set
            {
                if (Placeholder != value)
                {
                    HtmlElement.SetAttribute("placeholder", value);
                    PlaceHolderChanged?.Invoke(this, value);
                }
            }
        }

        public override string Type
        {
            get
            {
                return "textbox";
            }
        }

        public string InputType
        {
            get
            {
                // Yields null for a textarea.
                return HtmlElement.AsTextBox()?.Type ?? null;
            }
        }

        public bool IsTextArea
        {
            get { return HtmlElement.AsTextArea() != null; }
        }

        public Action<TextBoxControlHtmlElement, string> PlaceHolderChanged;
        protected override void ProcessMutation(IMutationRecord record)
        {
            base.ProcessMutation(record);
            // A characterdata record reports a text-node edit, so textarea content changes reach
            // the same events as data-value changes.
            if (record.AttributeName == "data-value" || record.Type == "characterdata")
            {
                TextChanged?.Invoke(this, Text);
                RaiseChanged();
            }
            else if (record.AttributeName == "placeholder")
            {
                PlaceHolderChanged?.Invoke(this, Placeholder);
            }
        }
    }
}
