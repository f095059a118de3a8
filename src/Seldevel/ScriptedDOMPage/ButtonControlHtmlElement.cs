/*
 * Wraps a DOM element that is either a button element or an input of type "button", lets callers
 * read and write its displayed value and click it, and raises ValueChanged when that value
 * changes. Value picks its storage in a fixed order: the input's value attribute, else the
 * button's value attribute when non-empty, else the button's text content. Changes made through
 * the Value setter raise the event directly. Changes arriving as mutation records in
 * ProcessMutation re-read Value and raise it as well. Subscriptions go through a compare-exchange
 * loop, so concurrent add and remove calls do not drop each other's handlers.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using IxdaRex;
using System;

namespace Seldevel.ScriptedDOMPage
{
    public class ButtonControlHtmlElement : ControlHtmlElement
    {
        /// <summary>
        /// Backing delegate for ValueChanged; it is replaced as a whole by the accessors below and
        /// read by the setter and ProcessMutation.
        /// </summary>
        private event Action<ControlHtmlElement, string> ValueChangedEvent;
        public event Action<ControlHtmlElement, string> ValueChanged
        {
            add
            {
                Action<ControlHtmlElement, string> oldHandler, observedHandler, desiredHandler;

                desiredHandler = ValueChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    // Delegates are immutable, so a combined delegate is built and stored only if
                    // the field still holds oldHandler; otherwise CompareExchange returns the
                    // newer value and the loop retries with it.
                    observedHandler = System.Threading.Interlocked.CompareExchange(ref ValueChangedEvent, oldHandler + value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
            remove
            {
                Action<ControlHtmlElement, string> oldHandler, observedHandler, desiredHandler;

                desiredHandler = ValueChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    // Same retry loop as add; removing a handler that is not subscribed leaves the
                    // delegate list as it was.
                    observedHandler = System.Threading.Interlocked.CompareExchange(ref ValueChangedEvent, oldHandler - value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
        }

        public ButtonControlHtmlElement(IHtmlElement htmlElement, ConditionProvider invokeOnUIThread) : base(htmlElement, invokeOnUIThread)
        {
            // Throws when neither view exists, or when an input's type is not "button"; a button
            // element passes whatever its own type attribute is.
            if (htmlElement.GetInputElement() == null && htmlElement.GetButtonElement() == null ||
                htmlElement.GetInputElement() != null && htmlElement.GetInputElement().Type != "button")
                throw new ArgumentException("Not an input element");
        }

        /// <summary>
        /// Null when the wrapped element has no button view; Value and Click branch on this.
        /// </summary>
        private IHtmlButtonElement AsButtonElement
        {
            get
            {
                if (HtmlElement.GetButtonElement() == null)
                    return null;

                return HtmlElement.GetButtonElement();
            }
        }

        private IHtmlInputElement AsInputElement
        {
            get
            {
                if (HtmlElement.GetInputElement() == null)
                    return null;

                return HtmlElement.GetInputElement();
            }
        }

        public string Value
        {
            // Example: <button>OK</button> yields "OK", <button value="x">OK</button> yields "x",
            // and an input yields its value attribute, which may be null.
            get
            {
                if (AsInputElement != null)
                    return AsInputElement.GetAttribute("value");
                else if (!string.IsNullOrEmpty(AsButtonElement.GetAttribute("value")))
                    return AsButtonElement.GetAttribute("value");

                return AsButtonElement.TextContent;
            }
            set
            {
                // Equal values do nothing and raise no event; otherwise the write goes to the same
                // place the getter reads, then handlers get the new value.
                if (Value != value)
                {
                    if (AsInputElement != null)
                    {
                        AsInputElement.SetAttribute("value", value);
                    }
                    else if (!string.IsNullOrEmpty(AsButtonElement.GetAttribute("value")))
                    {
                        AsButtonElement.SetAttribute("value", value);
                    }
                    else
                    {
                        AsButtonElement.TextContent = value;
                    }

                    ValueChangedEvent?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// The type of control.
        /// </summary>
        public override string Type => "button";

        public void Click()
        {
            // Null-conditional calls: whichever view exists is clicked and a missing one is
            // skipped.
            AsInputElement?.DoClick();

            AsButtonElement?.DoClick();
        }

        protected override void ProcessMutation(IMutationRecord record)
        {
            base.ProcessMutation(record);

            // A value attribute change, or a character data change such as edited button text,
            // re-reads Value and passes it on; other mutations only reach the base.
            if (record.Type == "attributes")
            {
                if (record.AttributeName == "value")
                {
                    ValueChangedEvent?.Invoke(this, Value);
                }
            }
            else if (record.Type == "characterData")
            {
                ValueChangedEvent?.Invoke(this, Value);
            }
        }
    }
}
