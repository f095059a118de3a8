/*
 * Narrows the checkable wrapper to radio inputs only and adds GroupName, which reads and writes
 * the input's name attribute so radios sharing a name form one group.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using System;
namespace IxdaRex.WPF
{
	public class RadioControlHtmlElement : CheckableControlHtmlElement
	{
		public RadioControlHtmlElement( IHtmlInputElement htmlElement, ConditionProvider invokeOnUIThread ) : base( htmlElement, invokeOnUIThread )
		{
			if( htmlElement.Type == "radio" == false)
			{
				throw new ArgumentException( "The provided element was not a RadioElement." );
			}
		}
		public new IHtmlInputElement HtmlElement => base.HtmlElement;
		public string GroupName
		{
			get
			{
				return HtmlElement.Name;
			}
			set
			{
				if( GroupName != value )
				{
					HtmlElement.Name = value;
				}
			}
		}

		public override string Type => "radio";
	}
}
