/*
 * Narrows CheckableControlHtmlElement to radio inputs and exposes the input's name as GroupName.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using IxdaRex;
using System;

namespace Seldevel.ScriptedDOMPage
{
    public class RadioControlHtmlElement : CheckableControlHtmlElement
    {
        public RadioControlHtmlElement(IHtmlInputElement htmlElement, ConditionProvider invokeOnUIThread) : base(htmlElement, invokeOnUIThread)
        {
            // The base accepts checkbox or radio; this narrows it to radio, so a checkbox passes
            // the base constructor and then throws here.
            if (htmlElement.Type != "radio")
            {
                throw new ArgumentException("Must be radio button");
            }
        }

        public IHtmlInputElement HtmlElement
        {
            get { return base.HtmlElement; }
        }

        /// <summary>
        /// Reads and writes the input's name property; an equal value writes nothing, and no event
        /// is raised either way.
        /// </summary>
        public string GroupName
        {
            get { return HtmlElement.Name; }
            set
            {
                if (GroupName != value)
                {
                    HtmlElement.Name = value;
                }
            }
        }

        /// <summary>
        /// The type of control being used.
        /// </summary>
        public override string Type => "radio";
    }
}
