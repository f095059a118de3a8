/*
 * Wraps a checkbox or radio input and exposes its checked state as the presence of the checked
 * attribute rather than the live checked property. The IsChecked setter and an incoming
 * checked-attribute mutation both raise IsCheckedStateChanged, then RaiseChanged.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using Seldevel.ScriptedDOMPage;
using System;

namespace IxdaRex.WPF
{
	public class CheckableControlHtmlElement : ControlHtmlElement
	{
		public CheckableControlHtmlElement( IHtmlInputElement htmlElement, ConditionProvider invokeOnUIThread ) : base( htmlElement, invokeOnUIThread )
		{
			if( htmlElement.Type == "checkbox" == false
				&& htmlElement.Type == "radio" == false)
			{
				throw new ArgumentException( "The provided element was not a CheckboxElement." );
			}
		}
		public IHtmlInputElement HtmlElement => (IHtmlInputElement)base.HtmlElement;

		public bool IsChecked
		{
			get
			{
				return HtmlElement.HasAttribute( "checked" );
			} set
			{
				// An unchanged value leaves the attribute alone and raises no events; true writes
				// checked="checked", false removes the attribute.
				if( IsChecked != value)
				{
					if( value )
					{
						HtmlElement.SetAttribute("checked", "checked" );
					} else
					{
						HtmlElement.RemoveAttribute( "checked" );
					}
					IsCheckedStateChanged?.Invoke( this );
					RaiseChanged();
				}
			}
		}
		public override string Type => "checkbox";
		public event Action<CheckableControlHtmlElement> IsCheckedStateChanged;
		protected override void ProcessMutation( IMutationRecord record )
		{
			base.ProcessMutation( record );
			if( record.Type == "attributes" )
			{
				if( record.AttributeName == "checked" )
				{
					IsCheckedStateChanged?.Invoke( this );
					RaiseChanged();
				}
			}
		}
	}
}
