/*
 * Wraps an input of type checkbox or radio and treats the presence of its checked attribute as the
 * checked state. Setting IsChecked adds or removes that attribute, then raises
 * IsCheckedStateChanged followed by the base RaiseChanged. A checked-attribute mutation record
 * reaching ProcessMutation raises the same pair in the same order. Subscriptions use the
 * compare-exchange retry loop, so concurrent add and remove calls keep all handlers.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using IxdaRex;
using System;

namespace Seldevel.ScriptedDOMPage
{
    public class CheckableControlHtmlElement : ControlHtmlElement
    {
        /// <summary>
        /// Backing delegate for IsCheckedStateChanged, swapped atomically by the accessors and
        /// invoked by the setter and ProcessMutation.
        /// </summary>
        private event Action<CheckableControlHtmlElement> IsCheckedStateChangedEvent;
        public event Action<CheckableControlHtmlElement> IsCheckedStateChanged
        {
            add
            {
                Action<CheckableControlHtmlElement> oldHandler, observedHandler, desiredHandler;

                desiredHandler = IsCheckedStateChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    // Stores the combined delegate only if no other thread changed the field since
                    // it was read; otherwise it retries with the value CompareExchange returned.
                    observedHandler = System.Threading.Interlocked.CompareExchange(ref IsCheckedStateChangedEvent, oldHandler + value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
            remove
            {
                Action<CheckableControlHtmlElement> oldHandler, observedHandler, desiredHandler;

                desiredHandler = IsCheckedStateChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    observedHandler = System.Threading.Interlocked.CompareExchange(ref IsCheckedStateChangedEvent, oldHandler - value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
        }

        public CheckableControlHtmlElement(IHtmlInputElement htmlElement, ConditionProvider invokeOnUIThread) : base(htmlElement, invokeOnUIThread)
        {
            // Only "checkbox" or "radio" get through; any other input type throws.
            if (htmlElement.Type != "checkbox")
            {
                if (htmlElement.Type != "radio")
                    throw new ArgumentException("May not be a radio button");
            }
        }

        /// <summary>
        /// Hides the base property with the typed input view; RadioControlHtmlElement reads its
        /// element through this.
        /// </summary>
        public IHtmlInputElement HtmlElement
        {
            get { return base.HtmlElement.GetInputElement(); }
        }

        public bool IsChecked
        {
            // Presence is all that counts, so checked="" or checked="false" both read as true.
            get { return HtmlElement.HasAttribute("checked"); }
            set
            {
                // No change means no attribute write and no events; otherwise
                // IsCheckedStateChanged fires before RaiseChanged.
                if (IsChecked != value)
                {
                    if (value)
                    {
                        HtmlElement.SetAttribute("checked", "checked");
                    }
                    else
                    {
                        HtmlElement.RemoveAttribute("checked");
                    }

                    IsCheckedStateChangedEvent?.Invoke(this);

                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Reported for radio inputs too unless a subclass overrides it, as RadioControlHtmlElement
        /// does.
        /// </summary>
        public override string Type => "checkbox";

        protected override void ProcessMutation(IMutationRecord record)
        {
            base.ProcessMutation(record);

            // Only checked attribute mutations notify; all other mutation types are left to the
            // base.
            if (record.Type == "attributes")
            {
                var attr = record.AttributeName;

                if (attr == "checked")
                {
                    IsCheckedStateChangedEvent?.Invoke(this);

                    RaiseChanged();
                }
            }
        }
    }
}
