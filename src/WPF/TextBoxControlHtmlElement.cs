/*
 * Wraps a textarea or a text-like input as an editable text control. Text maps to an input's value
 * attribute or a textarea's text content, and Placeholder maps to the placeholder attribute. Each
 * setter raises its notification only on a real change. ProcessMutation raises the same
 * notifications when the page itself changes the value, the children or the placeholder.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using Seldevel.ScriptedDOMPage;
using System;
using System.Linq;

namespace IxdaRex.WPF
{
	public class TextBoxControlHtmlElement : ControlHtmlElement
	{
		public TextBoxControlHtmlElement( IHtmlElement htmlElement, ConditionProvider invokeOnUIThread ) : base( htmlElement, invokeOnUIThread )
		{
			if( HtmlElement.AsInputElement() == null && HtmlElement.AsMultilineInputElement() == null)
			{
				throw new ArgumentException( "The provided element was not an InputElement or MultilineInputElement/textarea element." );
			}
			// Only text, password, email and search inputs pass; a number or color input, for
			// example, throws.
			if( HtmlElement.AsInputElement() != null && new[] { "text", "password", "email", "search" }.Contains( HtmlElement.AsInputElement().Type ) == false )
			{
				throw new ArgumentException( "Input element is not a text based element. Currently this only supports strictly text-only (no number,color,etc) input element." );
			}
		}
		public event Action<TextBoxControlHtmlElement, string> TextChanged;
		public string Text
		{
			get
			{
				if( HtmlElement.AsInputElement() != null )
				{
					return HtmlElement.GetAttribute( "value" );
				}
				return HtmlElement.AsMultilineInputElement().TextContent;
			}
			set
			{
				if( Text != value )
				{
					if( HtmlElement.AsInputElement() != null )
					{
						HtmlElement.SetAttribute( "value", value );
					} else
					{
						HtmlElement.AsMultilineInputElement().TextContent = value;
					}
					TextChanged?.Invoke( this, value );
					RaiseChanged();
				}
			}
		}
		public string Placeholder
		{
			get { return HtmlElement.GetAttribute( "placeholder" ); }
			set
			{
				if( Placeholder != value )
				{
					HtmlElement.SetAttribute( "placeholder", value );
					PlaceHolderChanged?.Invoke( this, value );
				}
			}
		}
		public override string Type => "textbox";
		/// <summary>
		/// A plain delegate field, assigned directly rather than subscribed to as an event.
		/// </summary>
		public Action<TextBoxControlHtmlElement, string> PlaceHolderChanged;
		public string InputType
		{
			get
			{
				IHtmlInputElement e = HtmlElement.AsInputElement();
				// Null for a textarea, since only input elements have a type.
				return e?.Type;
			}
		}
		protected override void ProcessMutation( IMutationRecord record )
		{
			base.ProcessMutation( record );
			// A childList record covers textarea content edits; value is tested before
			// placeholder, so one record raises at most one of the two notifications.
			if( record.AttributeName == "value" || record.Type == "childList")
			{
				TextChanged?.Invoke( this, Text );
				RaiseChanged();
			} else if( record.AttributeName == "placeholder")
			{
				PlaceHolderChanged?.Invoke( this, Placeholder );
			}
		}
	}
}
