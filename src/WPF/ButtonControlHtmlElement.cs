/*
 * Wraps an HTML button, either a button element or an input of type button, as a control whose
 * Value and click can be driven from code. Value uses an input's value attribute. On a button
 * element it uses the value attribute when that is non-empty, and the text content otherwise.
 * ValueChanged is raised by the setter, and also when a value-attribute or child-list mutation
 * arrives through ProcessMutation.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using Seldevel.ScriptedDOMPage;
using System;

namespace IxdaRex.WPF
{
	public class ButtonControlHtmlElement : ControlHtmlElement
	{
		public ButtonControlHtmlElement( AngleSharp.Html.Dom.IHtmlElement htmlElement, ConditionProvider invokeOnUIThread ) : base( htmlElement, invokeOnUIThread )
		{
			// Accepts a button element, or an input element only if its type is exactly button;
			// any other element throws.
			if( (htmlElement.AsInputElement() == null && htmlElement.AsButtonElement() == null) ||
				(htmlElement.AsInputElement() != null && htmlElement.AsInputElement().Type != "button")
				)
			{
				throw new ArgumentException( "The provided element was not an MultilineInputElement/textarea element." );
			}
		}

		private IHtmlButtonElement AsButtonElement => HtmlElement.AsButtonElement();
		private IHtmlInputElement AsInputElement => HtmlElement.AsInputElement();
		public event Action<ControlHtmlElement, string> ValueChanged;
		public string Value
		{
			get
			{
				if( AsInputElement != null )
				{
					return AsInputElement.GetAttribute( "value" );
				}
				if( string.IsNullOrEmpty( AsButtonElement.GetAttribute("value") ) == false)
				{
					return AsButtonElement.GetAttribute( "value" );
				}
				// With no value attribute the text stands in as the value: for <button>OK</button>
				// this returns OK, and setting Value to Go rewrites the text content.
				return AsButtonElement.TextContent;
			}
			set
			{
				if( Value != value )
				{
					if( AsInputElement != null )
					{
						AsInputElement.SetAttribute( "value", value);
					} else if (string.IsNullOrEmpty(AsButtonElement.GetAttribute("value")) == false)
					{
						AsButtonElement.SetAttribute( "value", value );
					} else
					{
						AsButtonElement.TextContent = value;
					}
					ValueChanged?.Invoke( this, value );
				}
			}
		}
		public override string Type => "button";
		public void Click()
		{
			AsInputElement?.DoClick();
			AsButtonElement?.DoClick();
		}

		protected override void ProcessMutation( IMutationRecord record )
		{
			base.ProcessMutation( record );

			if ( record.Type == "attributes")
			{
				if( record.AttributeName == "value" )
				{
					ValueChanged?.Invoke( this, Value );
					return;
				}
			}
			if (record.Type == "childList")
			{
				ValueChanged?.Invoke( this, Value );
			}
		}
	}
}
