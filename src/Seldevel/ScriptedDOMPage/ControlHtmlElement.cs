using AngleSharp.Dom;
using AngleSharp.Dom.Events;
using AngleSharp.Html.Dom;
using IxdaRex;
using System;

namespace Seldevel.ScriptedDOMPage
{
    /// <summary>
    /// Base of the scripted page's control wrappers: a DOM element that gets a native control laid
    /// over it. Events from the DOM and from mutations are handed to the page through the
    /// invokeOnUIThread delegate.
    /// </summary>
    public class ControlHtmlElement
    {
        protected MutationObserver _mutationObserver;
        protected ConditionProvider _invokeOnUIThread;
        private ControlElementPosition _renderedPosition;
        private ControlElementSize _size = new ControlElementSize(0, 0);
        private static int nextControlIdent = 0;

        public ControlHtmlElement(IHtmlElement htmlElement, ConditionProvider invokeOnUIThread)
        {
            this.HtmlElement = htmlElement;
            this._invokeOnUIThread = invokeOnUIThread;

            // The tag is written as an attribute so the rendered element can be matched back to
            // this wrapper.
            this.LiteHtmlTagIdent = ++ControlHtmlElement.nextControlIdent;
            htmlElement.SetAttribute("_litehtml_tag_ident", this.LiteHtmlTagIdent.ToString());

            this._mutationObserver = new MutationObserver(MutationCallback);
            this._mutationObserver.Connect(htmlElement, true, true, true, null, null, null, null);

            htmlElement.AddEventListener("focus", FocusHandler, true);
            htmlElement.AddEventListener("blur", BlurHandler, true);
            htmlElement.AddEventListener("click", ClickHandler, false);
        }

        public IHtmlElement HtmlElement { get; protected set; }

        public int LiteHtmlTagIdent { get; set; }

        public LiteHtmlSharp.Container LiteHtmlContainer { get; set; }

        public virtual string Type { get { return "controlElement"; } }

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
            AttributeChanged?.Invoke(control, elem, attribute);
        }

        public string ID { get { return HtmlElement.Id; } }

        public string OnClickExpression
        {
            get { return HtmlElement.GetAttribute("onClick"); }
            set { HtmlElement.SetAttribute("onClick", value); }
        }

        public string OnChangeExpression
        {
            get { return HtmlElement.GetAttribute("onChange"); }
            set { HtmlElement.SetAttribute("onChange", value); }
        }

        public bool IsDisabled
        {
            get { return HtmlElement.HasAttribute("disabled"); }
            set
            {
                if (IsDisabled == value)
                    return;

                if (value)
                    HtmlElement.SetAttribute("disabled", "disabled");
                else
                    HtmlElement.RemoveAttribute("disabled");
            }
        }

        public ControlElementPosition RenderedPosition
        {
            get { return _renderedPosition; }
            set
            {
                if (_renderedPosition != value)
                {
                    _renderedPosition = value;
                    RenderedPositionChanged?.Invoke(this, value);
                }
            }
        }

        public ControlElementSize Size
        {
            get { return _size; }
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
            RenderedPosition = new ControlElementPosition(x, y);
            Size = new ControlElementSize(width, height);
        }

        public void TriggerRemovedFromDom()
        {
            RemovedFromDom?.Invoke(this);
        }

        private void FocusHandler(object sender, Event e)
        {
            this._invokeOnUIThread(() => GainedFocus?.Invoke(this));
        }

        private void BlurHandler(object sender, Event e)
        {
            this._invokeOnUIThread(() => LostFocus?.Invoke(this));
        }

        private void ClickHandler(object sender, Event e)
        {
            this._invokeOnUIThread(() => Clicked?.Invoke(this));
        }

        protected void RaiseChanged()
        {
            Changed?.Invoke(this);
        }

        private void MutationCallback(IMutationRecord[] records, MutationObserver observer)
        {
            _invokeOnUIThread(() =>
            {
                foreach (var record in records)
                {
                    ProcessMutation(record);
                }
            });
        }

        public void Focus()
        {
            HtmlElement.DoFocus();
            FocusHandler(this, null);
        }

        public void Blur()
        {
            HtmlElement.DoBlur();
            BlurHandler(this, null);
        }

        protected virtual void ProcessMutation(IMutationRecord record)
        {
            if (record.Type == "attributes" && record.AttributeName == "disabled")
            {
                IsDisabledStateChanged?.Invoke(this);
            }
        }
    }
}
