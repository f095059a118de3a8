/*
 * Wraps a select element and exposes its options as SelectOption snapshots, the selected index
 * taken from options' selected attributes, the select's own value attribute as Text, and a
 * contenteditable flag. The SelectedOptionIndex and Text setters write attributes and raise their
 * events plus RaiseChanged at once. Mutation records reaching ProcessMutation instead run
 * CheckOptionsChanged. CheckOptionsChanged compares a fresh option snapshot and the current
 * selected index against cached copies and raises OptionsChanged, SelectedIndexChanged and
 * RaiseChanged only where something differs. All three public events use the compare-exchange
 * subscription loop.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using IxdaRex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldevel.ScriptedDOMPage
{
    public class SelectControlHtmlElement : ControlHtmlElement
    {
        /// <summary>
        /// Backing delegates for the three public events, each replaced as a whole by its
        /// accessors.
        /// </summary>
        private event Action<SelectControlHtmlElement> OptionsChangedEvent;
        private event Action<SelectControlHtmlElement> SelectedIndexChangedEvent;
        private event Action<SelectControlHtmlElement, string> TextChangedEvent;

        /// <summary>
        /// Event triggered when list of options changes.
        /// </summary>
        public event Action<SelectControlHtmlElement> OptionsChanged
        {
            add
            {
                Action<SelectControlHtmlElement> oldHandler, observedHandler, desiredHandler;

                desiredHandler = OptionsChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    // CompareExchange stores the combined delegate only if the field still holds
                    // oldHandler; a concurrent change makes it return the newer delegate, and the
                    // loop retries from that.
                    observedHandler = System.Threading.Interlocked.CompareExchange<Action<SelectControlHtmlElement>>(ref OptionsChangedEvent, oldHandler + value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
            remove
            {
                Action<SelectControlHtmlElement> oldHandler, observedHandler, desiredHandler;

                desiredHandler = OptionsChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    observedHandler = System.Threading.Interlocked.CompareExchange<Action<SelectControlHtmlElement>>(ref OptionsChangedEvent, oldHandler - value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
        }

        /// <summary>
        /// Event triggered when selected index changes.
        /// </summary>
        public event Action<SelectControlHtmlElement> SelectedIndexChanged
        {
            add
            {
                Action<SelectControlHtmlElement> oldHandler, observedHandler, desiredHandler;

                desiredHandler = SelectedIndexChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    observedHandler = System.Threading.Interlocked.CompareExchange<Action<SelectControlHtmlElement>>(ref SelectedIndexChangedEvent, oldHandler + value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
            remove
            {
                Action<SelectControlHtmlElement> oldHandler, observedHandler, desiredHandler;

                desiredHandler = SelectedIndexChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    observedHandler = System.Threading.Interlocked.CompareExchange<Action<SelectControlHtmlElement>>(ref SelectedIndexChangedEvent, oldHandler - value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
        }

        /// <summary>
        /// Event triggered when text content changes.
        /// </summary>
        public event Action<SelectControlHtmlElement, string> TextChanged
        {
            add
            {
                Action<SelectControlHtmlElement, string> oldHandler, observedHandler, desiredHandler;

                desiredHandler = TextChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    observedHandler = System.Threading.Interlocked.CompareExchange<Action<SelectControlHtmlElement, string>>(ref TextChangedEvent, oldHandler + value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
            remove
            {
                Action<SelectControlHtmlElement, string> oldHandler, observedHandler, desiredHandler;

                desiredHandler = TextChangedEvent;

                do
                {
                    oldHandler = desiredHandler;
                    observedHandler = System.Threading.Interlocked.CompareExchange<Action<SelectControlHtmlElement, string>>(ref TextChangedEvent, oldHandler - value, oldHandler);
                    desiredHandler = observedHandler;
                } while (oldHandler != observedHandler);
            }
        }

        public List<SelectOption> GetOptions()
        {
            // Builds a new list on every call: removed flag and selection come from attribute
            // presence, plus the option's text and value attribute; CheckOptionsChanged compares
            // these lists item by item.
            return HtmlElement.Options.Select(o => new SelectOption(o.HasAttribute("removed"), o.Text, o.HasAttribute("selected"), o.GetAttribute("value"))).ToList();
        }

        public int OptionCount
        {
            // Counts every option, including ones whose snapshot is flagged removed.
            get { return HtmlElement.Options.Length; }
        }

        public bool IsEditable
        {
            // The setter only adds or removes the attribute and raises nothing; a contenteditable
            // mutation reaching ProcessMutation runs CheckOptionsChanged.
            get { return HtmlElement.HasAttribute("contenteditable"); }
            set
            {
                if (IsEditable != value)
                {
                    if (value)
                    {
                        HtmlElement.SetAttribute("contenteditable", "contenteditable");
                    }
                    else
                    {
                        HtmlElement.RemoveAttribute("contenteditable");
                    }
                }
            }
        }

        /// <summary>
        /// Wires up the provided callback to fire when the selected index changes.
        /// </summary>
        public void SubscribeSelectedIndexChange(Action<ControlHtmlElement> callback)
        {
            // The wrapper lambda is not stored, so it cannot be unsubscribed, and each call
            // registers the callback once more.
            SelectedIndexChanged += (c) => callback(c);
        }

        public SelectControlHtmlElement(IHtmlElement htmlElement, ConditionProvider invokeOnUIThread) : base(htmlElement, invokeOnUIThread)
        {
            // Requires a select view of the element; anything else throws.
            if (htmlElement.GetSelectElement() == null)
                throw new ArgumentException("Not a select element");
        }

        public IHtmlSelectElement HtmlElement
        {
            get { return base.HtmlElement.GetSelectElement(); }
        }

        /// <summary>
        /// Use to track changes to this element before Mutations are able to fire, e.g. when forcing a change in selected option.
        /// </summary>
        private int _lastSelectedIndexChange = int.MaxValue;
        /// <summary>
        /// Options as of the last reported change; starting empty means a select with options
        /// counts as changed on the first check.
        /// </summary>
        private List<SelectOption> _lastOptions = new List<SelectOption>();
        /// <summary>
        /// _lastSelectedIndexChange starts at int.MaxValue, which no real index or -1 equals, so
        /// the first call always raises SelectedIndexChanged and RaiseChanged.
        /// </summary>
        private void CheckOptionsChanged()
        {
            var newOptions = GetOptions();

            var anyChanged = false;

            // Different counts or any pair failing AreSame marks a change; the loop does not stop
            // early, but the result is the same.
            if (newOptions.Count != _lastOptions.Count)
            {
                anyChanged = true;
            }
            else
            {
                for (int i = 0; i < newOptions.Count; ++i)
                {
                    if (!newOptions[i].AreSame(_lastOptions[i]))
                        anyChanged = true;
                }
            }

            if (anyChanged)
            {
                // The cache is replaced only when a difference was found, so later checks compare
                // against the last reported state.
                _lastOptions = newOptions;

                OptionsChangedEvent?.Invoke(this);
            }

            // The SelectedOptionIndex setter does not update this cache, so after a setter call
            // the next check raises SelectedIndexChanged again for the same index.
            var selectedIndex = SelectedOptionIndex;
            if (_lastSelectedIndexChange != selectedIndex)
            {
                _lastSelectedIndexChange = selectedIndex;
                SelectedIndexChangedEvent?.Invoke(this);

                anyChanged = true;
            }

            // RaiseChanged runs once, whether the options, the index or both changed.
            if (anyChanged)
            {
                RaiseChanged();
            }
        }

        public string SelectionOptionValue
        {
            get
            {
                // Value of the first option carrying a selected attribute, or null when none
                // carries it.
                return HtmlElement.Options.FirstOrDefault(o => o.HasAttribute("selected"))?.Value ?? null;
            }
        }

        /// <summary>
        /// The currently *selected* value, not the currently *displayed* value.  Depending on <see cref="IsEditable"/>, these values may differ.
        /// </summary>
        public string Text
        {
            // Reads the select's own value attribute, not the selected option's; an empty string
            // is returned when HtmlElement is null.
            get { return HtmlElement != null ? HtmlElement.GetAttribute("value") : ""; }
            set
            {
                // An equal value does nothing; otherwise TextChanged and RaiseChanged fire even
                // when HtmlElement is null and nothing was written.
                if (Text != value)
                {
                    if (HtmlElement != null)
                    {
                        HtmlElement.SetAttribute("value", value);
                    }

                    TextChangedEvent?.Invoke(this, value);

                    RaiseChanged();
                }
            }
        }

        public int SelectedOptionIndex
        {
            // Index of the first option with a selected attribute, or -1 when none has it.
            get { return HtmlElement.Options.ToList().FindIndex(o => o.HasAttribute("selected")); }
            set
            {
                // Marks only the option at the given index and clears all others; with three
                // options, setting 1 leaves just option 1 marked, while -1 or 5 clears every
                // option; the events follow.
                if (SelectedOptionIndex != value)
                {
                    for (var i = 0; i < HtmlElement.Options.Count(); ++i)
                    {
                        if (i == value)
                        {
                            HtmlElement.Options.ElementAt(i).SetAttribute("selected", "selected");
                        }
                        else
                        {
                            HtmlElement.Options.ElementAt(i).RemoveAttribute("selected");
                        }
                    }

                    SelectedIndexChangedEvent?.Invoke(this);

                    RaiseChanged();
                }
            }
        }

        public override string Type => "select";

        protected override void ProcessMutation(IMutationRecord record)
        {
            base.ProcessMutation(record);

            // A "selected" attribute change runs the options check here and stops, so the
            // "selected" test in the condition below is never reached.
            if (record.AttributeName?.ToLower() == "selected")
            {
                CheckOptionsChanged();
                return;
            }

            // Added or removed child nodes, or a changed removed attribute, can alter the option
            // snapshot, so the check runs.
            if (record.Type == "childList" ||
                record.AttributeName == "selected" ||
                record.AttributeName == "removed")
            {
                CheckOptionsChanged();
            }

            // A contenteditable change also runs the check, but events fire only if options or
            // index actually differ.
            if (record.AttributeName?.ToLower() == "contenteditable")
            {
                CheckOptionsChanged();
            }
        }
    }
}
