/*
 * Wraps an input element and exposes its min, max, step and value attributes as floats, parsed and
 * formatted with the invariant culture. Each setter writes its attribute only when the formatted
 * text differs from what is stored, and raises nothing itself. Notifications come from
 * ProcessMutation, which matches the changed attribute name and invokes the matching public
 * delegate with the value re-parsed through the getter.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using IxdaRex;
using System;
using System.Globalization;

namespace Seldevel.ScriptedDOMPage
{
    public class RangeControlHtmlElement : ControlHtmlElement
    {
        /// <summary>
        /// Any input element is accepted; no type check is made here.
        /// </summary>
        public RangeControlHtmlElement(IHtmlInputElement htmlElement, ConditionProvider invokeOnUIThread) : base(htmlElement, invokeOnUIThread)
        {
        }

        public IHtmlInputElement HtmlElement
        {
            get { return base.HtmlElement.GetInputElement(); }
        }

        public float Min
        {
            // Invariant parsing makes "0.5" read as 0.5 under any current culture, and
            // NumberStyles.Float allows a sign, decimal point, exponent and surrounding
            // whitespace, so "1e2" reads as 100; a missing or non-numeric attribute makes
            // float.Parse throw.
            get { return float.Parse(HtmlElement.GetAttribute("min"), NumberStyles.Float, CultureInfo.InvariantCulture); }
            set
            {
                // The comparison is textual: if the attribute holds "5.0", setting 5 formats as
                // "5", which differs, so the attribute is rewritten to "5".
                if (HtmlElement.GetAttribute("min") != value.ToString(CultureInfo.InvariantCulture))
                {
                    HtmlElement.SetAttribute("min", value.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        public float Max
        {
            get { return float.Parse(HtmlElement.GetAttribute("max"), NumberStyles.Float, CultureInfo.InvariantCulture); }
            set
            {
                if (HtmlElement.GetAttribute("max") != value.ToString(CultureInfo.InvariantCulture))
                {
                    HtmlElement.SetAttribute("max", value.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        public float Step
        {
            get { return float.Parse(HtmlElement.GetAttribute("step"), NumberStyles.Float, CultureInfo.InvariantCulture); }
            set
            {
                if (HtmlElement.GetAttribute("step") != value.ToString(CultureInfo.InvariantCulture))
                {
                    HtmlElement.SetAttribute("step", value.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        public float Value
        {
            // Parsed under the same rules as Min; a missing value attribute makes this throw.
            get { return float.Parse(HtmlElement.GetAttribute("value"), NumberStyles.Float, CultureInfo.InvariantCulture); }
            set
            {
                if (HtmlElement.GetAttribute("value") != value.ToString(CultureInfo.InvariantCulture))
                {
                    HtmlElement.SetAttribute("value", value.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Plain public delegate fields, not events; ProcessMutation skips any that is not
        /// assigned when its attribute changes.
        /// </summary>
        public Action<RangeControlHtmlElement, float> MinChanged;
        public Action<RangeControlHtmlElement, float> MaxChanged;
        public Action<RangeControlHtmlElement, float> StepChanged;
        public Action<RangeControlHtmlElement, float> ValueChanged;

        /// <summary>
        /// The type of control being used.
        /// </summary>
        public override string Type => "range";

        protected override void ProcessMutation(IMutationRecord record)
        {
            base.ProcessMutation(record);

            // Each delegate gets the value re-read through its getter, so the same parsing rules
            // and exceptions apply inside mutation handling.
            if (record.Type == "attributes")
            {
                var attr = record.AttributeName;
                if (attr == "min")
                {
                    MinChanged?.Invoke(this, Min);
                }
                else if (attr == "max")
                {
                    MaxChanged?.Invoke(this, Max);
                }
                else if (attr == "step")
                {
                    StepChanged?.Invoke(this, Step);
                }
                else if (attr == "value")
                {
                    ValueChanged?.Invoke(this, Value);
                }
            }
        }
    }
}
