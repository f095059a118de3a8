/*
 * Wraps an AngleSharp HTML element as a control that a UI layer can follow. The constructor stamps
 * each element with a sequential ident attribute and copies inline width and height declarations
 * into attributes. It then watches the element with a MutationObserver and with focus, blur and
 * click listeners. DOM callbacks go through the supplied ConditionProvider before the matching
 * .NET events fire. Layout results come back through SetRect, which raises position and size
 * events only when values differ. SelectOption is a small record of one select option, read-only
 * from outside, with a comparison that ignores selection state.
 */
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Dom.Events;
using AngleSharp.Html.Dom;

using IxdaRex;
using System;
using System.Linq;

namespace Seldevel.ScriptedDOMPage
{
    public class ControlHtmlElement
    {
        protected MutationObserver _mutationObserver;
        /// <summary>
        /// Every DOM-originated callback is wrapped in a lambda and handed to this delegate rather
        /// than raising events directly.
        /// </summary>
        protected ConditionProvider _invokeOnUIThread;
        private ControlElementPosition _renderedPosition;
        private ControlElementSize _size = new ControlElementSize(0, 0);
        /// <summary>
        /// Shared by all instances and pre-incremented, so the first control gets ident 1, the
        /// second 2, and so on.
        /// </summary>
        private static int nextControlIdent = 0;

        public ControlHtmlElement(IHtmlElement htmlElement, ConditionProvider invokeOnUIThread)
        {
            this.HtmlElement = htmlElement;
            this._invokeOnUIThread = invokeOnUIThread;

            this.LiteHtmlTagIdent = ++ControlHtmlElement.nextControlIdent;
            // The ident is written as a string attribute, so it travels with the element in the
            // DOM.
            htmlElement.SetAttribute("_litehtml_tag_ident", this.LiteHtmlTagIdent.ToString());

            // For example, style="width: 100px; color: red" yields a width attribute of "100px".
            // Elements without a width declaration are left untouched.
            if (!String.IsNullOrEmpty(InlineStyle(htmlElement, "width")))
            {
                htmlElement.SetAttribute("width", InlineStyle(htmlElement, "width"));
            }
            if (!String.IsNullOrEmpty(InlineStyle(htmlElement, "height")))
            {
                htmlElement.SetAttribute("height", InlineStyle(htmlElement, "height"));
            }

            this._mutationObserver = new MutationObserver(MutationCallback);
            this._mutationObserver.Connect(htmlElement, true, true, true, null, null, null, null);

            // Focus and blur are registered for the capture phase (third argument true), while
            // click uses the bubbling phase.
            htmlElement.AddEventListener("focus", FocusHandler, true);
            htmlElement.AddEventListener("blur", BlurHandler, true);
            htmlElement.AddEventListener("click", ClickHandler, false);
        }

        public IHtmlElement HtmlElement { get; protected set; }

        /// <summary>
        /// A declaration of the element's style attribute (AngleSharp 0.13 has no CSSOM without AngleSharp.Css).
        /// </summary>
        private static string InlineStyle(IHtmlElement element, string name)
        {
            // Splits declarations on ';' and then on ':'. A declaration whose value itself
            // contains ':' gives more than two parts and is skipped. The property name must match
            // exactly after trimming. The result is the first match, or null when none is found.
            return (element.GetAttribute("style") ?? "").Split(';').Select(d => d.Split(':'))
                .Where(d => d.Length == 2 && d[0].Trim() == name).Select(d => d[1].Trim()).FirstOrDefault();
        }

        public int LiteHtmlTagIdent { get; set; }

        public LiteHtmlSharp.Container LiteHtmlContainer { get; set; }

        public virtual string Type { get { return "controlElement"; } }

        #region Events and event handlers

        public event Action<ControlHtmlElement, ControlElementPosition> RenderedPositionChanged;
        public event Action<ControlHtmlElement, ControlElementSize> SizeChanged;
        public event Action<ControlHtmlElement> IsDisabledStateChanged;
        public event Action<ControlHtmlElement> LostFocus;
        public event Action<ControlHtmlElement> GainedFocus;
        public event Action<ControlHtmlElement> Clicked;
        public event Action<ControlHtmlElement> Changed;
        public event Action<ControlHtmlElement> RemovedFromDom;
        public event Action<ControlHtmlElement, IHtmlElement, string> AttributeChanged;

        public void DoAttributeChanged(ControlHtmlElement control, IHtmlElement elem, string attribute)
        {
            // Copying to a local means the invoked list is fixed before the call, even if a
            // handler unsubscribes during it.
            var handler = AttributeChanged;

            handler?.Invoke(control, elem, attribute);
        }

        public void SubscribeChange(Action<ControlHtmlElement> callback)
        {
            Changed += callback;
        }

        public void SubscribeLostFocus(Action<ControlHtmlElement> callback)
        {
            LostFocus += callback;
        }

        #endregion

        #region Control HTML methods

        public string ID { get { return HtmlElement.Id; } }

        public string OnClickExpression
        {
            get
            {
                return HtmlElement.GetAttribute("onClick");
            }
            set
            {
                HtmlElement.SetAttribute("onClick", value);
            }
        }

        public string OnChangeExpression
        {
            get
            {
                return HtmlElement.GetAttribute("onChange");
            }
            set
            {
                HtmlElement.SetAttribute("onChange", value);
            }
        }

        public bool IsDisabled
        {
            get
            {
                var retval = HtmlElement.HasAttribute("disabled");
                return retval;
            }
            set
            {
                // Returning early leaves the attribute alone, so no attribute mutation is recorded
                // and IsDisabledStateChanged is not raised for a no-op assignment.
                if (IsDisabled == value)
                    return;

                // The attribute's presence alone means disabled; the "disabled" value only follows
                // HTML convention.
                if (value)
                    HtmlElement.SetAttribute("disabled", "disabled");
                else
                    HtmlElement.RemoveAttribute("disabled");
            }
        }

        public ControlElementPosition RenderedPosition
        {
            get
            {
                return _renderedPosition;
            }
            set
            {
                // Compared with ControlElementPosition's != operator; the event fires only when
                // that reports a difference.
                if (_renderedPosition != value)
                {
                    _renderedPosition = value;

                    RenderedPositionChanged?.Invoke(this, value);
                }
            }
        }

        public ControlElementSize Size
        {
            get
            {
                return _size;
            }
            set
            {
                if (_size != value)
                {
                    _size = value;

                    SizeChanged?.Invoke(this, _size);
                }
            }
        }

        /// <summary>
        /// Takes the box the renderer laid the element out in.
        /// </summary>
        public void SetRect(int x, int y, int width, int height)
        {
            // The position is assigned before the size, so subscribers see RenderedPositionChanged
            // before SizeChanged.
            RenderedPosition = new ControlElementPosition(x, y);
            Size = new ControlElementSize(width, height);
        }

        public void TriggerRemovedFromDom()
        {
            RemovedFromDom?.Invoke(this);
        }

        #endregion

        #region Mutation observers for changes made to elements in DOM

        private void FocusHandler(object sender, Event e)
        {
            // The event argument is ignored; subscribers receive only this control.
            this._invokeOnUIThread(() =>
            {
                GainedFocus?.Invoke(this);
            });
        }

        private void BlurHandler(object sender, Event e)
        {
            this._invokeOnUIThread(() =>
            {
                LostFocus?.Invoke(this);
            });
        }

        private void ClickHandler(object sender, Event e)
        {
            this._invokeOnUIThread(() =>
            {
                Clicked?.Invoke(this);
            });
        }

        /// <summary>
        /// Unlike the DOM handlers, this raises Changed synchronously on the caller's thread,
        /// without going through _invokeOnUIThread.
        /// </summary>
        protected void RaiseChanged()
        {
            var handler = Changed;

            handler?.Invoke(this);
        }

        private void MutationCallback(IMutationRecord[] records, MutationObserver observer)
        {
            // The whole batch is passed through the delegate at once, and its records are
            // processed in the order given.
            _invokeOnUIThread(() =>
            {
                MutationProcessor(records, observer);
            });
        }

        private void MutationProcessor(IMutationRecord[] records, MutationObserver observer)
        {
            foreach (var record in records)
            {
                ProcessMutation(record);
            }
        }

        public void Focus()
        {
            HtmlElement.DoFocus();
            // FocusHandler is called directly with a null event, so GainedFocus is raised through
            // the delegate whatever DoFocus dispatches.
            FocusHandler(this, null);
        }

        public void Blur()
        {
            HtmlElement.DoBlur();
            // BlurHandler is likewise invoked with a null event, so LostFocus is raised after
            // DoBlur regardless of DOM dispatch.
            BlurHandler(this, null);
        }

        /// <summary>
        /// The base version only reacts to attribute records for "disabled". Subclasses can
        /// override it to handle other mutation types or attributes.
        /// </summary>
        protected virtual void ProcessMutation(IMutationRecord record)
        {
            if (record.Type == "attributes")
            {
                var attrName = record.AttributeName;
                if (attrName == "disabled")
                {
                    IsDisabledStateChanged?.Invoke(this);
                }
            }
        }
        #endregion
    }

    public class SelectOption
    {
        public SelectOption(bool disabled, string text, bool selected, string value)
        {
            Disabled = disabled;
            Text = text;
            Selected = selected;
            Value = value;
        }

        public bool Disabled { get; private set; }

        public string Text { get; private set; }

        public bool Selected { get; private set; }

        public string Value { get; private set; }

        /// <summary>
        /// Selected is deliberately left out, so two options that differ only in selection state
        /// count as the same.
        /// </summary>
        public bool AreSame(SelectOption opt)
        {
            return
                (opt.Disabled == Disabled) &&
                (opt.Text == Text) &&
                (opt.Value == Value);
        }

    }
}
