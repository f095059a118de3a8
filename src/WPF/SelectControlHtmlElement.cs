/*
 * Wraps a select element, treating each option's selected attribute as the selection and the
 * data-disabled and data-editable attributes as extra state. CheckOptionsChanged compares a fresh
 * option snapshot with the last one, and the current selected index with the last seen index. It
 * raises OptionsChanged and SelectedIndexChanged as needed, then RaiseChanged. ProcessMutation
 * calls it for selection, child-list and those data-attribute changes.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using Seldevel.ScriptedDOMPage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex.WPF
{
	public class SelectControlHtmlElement : ControlHtmlElement
	{
		private List<SelectOption> _lastOptions = new List<SelectOption>();
		/// <summary>
		/// Starts at int.MaxValue, which no FindIndex result (-1 up to the option count minus one)
		/// can equal, so the first check always raises SelectedIndexChanged.
		/// </summary>
		private int _lastSelectedIndexChange = int.MaxValue;
		public SelectControlHtmlElement( IHtmlElement htmlElement, ConditionProvider invokeOnUIThread ) : base( htmlElement, invokeOnUIThread )
		{
			if( htmlElement.AsSelectElement() == null )
			{
				throw new ArgumentException( "The provided element was not a SelectElement." );
			}
		}

		public IHtmlSelectElement HtmlElement => base.HtmlElement.AsSelectElement();
		/// <summary>
		/// Disabled comes from data-disabled and selected from the selected attribute, not from the
		/// options' live properties.
		/// </summary>
		public List<SelectOption> GetOptions() => HtmlElement.Options.Select( o => new SelectOption( o.HasAttribute("data-disabled"), o.Text, o.HasAttribute( "selected" ), o.GetAttribute( "value" ) ) ).ToList();
		public int OptionCount => HtmlElement.Options.Length;
		public bool IsEditable
		{
			get
			{
				return HtmlElement.HasAttribute("data-editable");
			}
			set
			{
				if( IsEditable != value )
				{
					if( value )
					{
						HtmlElement.SetAttribute("data-editable", "data-editable" );
					}
					else
					{
						HtmlElement.RemoveAttribute( "data-editable");
					}
				}
			}
		}
// ReSharper disable once MemberCanBePrivate.Global
		public event Action<SelectControlHtmlElement> OptionsChanged;
		public event Action<SelectControlHtmlElement> SelectedIndexChanged;
		public event Action<SelectControlHtmlElement, string> TextChanged;
		public void SubscribeSelectedIndexChange( Action<ControlHtmlElement> callback )
		{
			SelectedIndexChanged += c => callback( c );
		}
		private void CheckOptionsChanged()
		{
			var ops = GetOptions();
			var changed = false;
			if( ops.Count != _lastOptions.Count )
			{
				changed = true;
			} else
			{
				// Reached only when the counts match, so indexing _lastOptions by i stays in
				// range.
				for( var i = 0; i < ops.Count; i++ )
				{
					if( ops[i].AreSame(_lastOptions[i] ) == false )
					{
						changed = true;
					}
				}
			}
			if( changed )
			{
				_lastOptions = ops;
				OptionsChanged?.Invoke( this );
			}

			// Index changes are tracked apart from the options, so a new selection over an
			// unchanged option list still raises SelectedIndexChanged and RaiseChanged.
			var selectedIndex = SelectedOptionIndex;
			if( _lastSelectedIndexChange != selectedIndex )
			{
				_lastSelectedIndexChange = selectedIndex;
				SelectedIndexChanged?.Invoke( this );
				changed = true;
			}
			if( changed )
			{
				RaiseChanged();
			}
		}
		public string SelectionOptionValue => HtmlElement.Options.FirstOrDefault( o => o.HasAttribute( "selected" ) )?.Value;
		public string Text
		{
			get
			{
				// Text is the select element's own value attribute, separate from the selected
				// option's value.
				return HtmlElement != null ? HtmlElement.GetAttribute( "value" ) : "";
			}
			set
			{
				if (Text != value)
				{
					HtmlElement?.SetAttribute("value", value);
					TextChanged?.Invoke(this, value);
					RaiseChanged();
				}
			}
		}
		public int SelectedOptionIndex
		{
			get
			{
				// Returns the index of the first option carrying a selected attribute, or -1 when
				// none does.
				return HtmlElement.Options.ToList().FindIndex(o => o.HasAttribute("selected"));
			}
			set
			{
				if (SelectedOptionIndex != value)
				{
					// Sets the attribute on the option at value and strips it from all others; a
					// value of -1 or past the end clears every option.
					for(var i = 0; i < HtmlElement.Options.Count();i++ )
					{
						if( i == value)
						{
							HtmlElement.Options.ElementAt( i ).SetAttribute( "selected", "selected" );
						} else
						{
							HtmlElement.Options.ElementAt( i ).RemoveAttribute("selected");
						}
					}
					SelectedIndexChanged?.Invoke(this);
					RaiseChanged();
				}
			}
		}

		public override string Type => "select";

		protected override void ProcessMutation( IMutationRecord record )
		{
			base.ProcessMutation( record );
			// A mutation of the selected attribute runs the options check here and stops.
			if( record.AttributeName?.ToLower() == "selected" )
			{
				CheckOptionsChanged();
				return;
			}
			if (record.Type == "childList"
				|| record.AttributeName == "selected"
				|| record.AttributeName == "data-disabled"
			)
			{
				CheckOptionsChanged();
			}
			if( record.AttributeName?.ToLower() == "data-editable" )
			{
				CheckOptionsChanged();
			}
		}
	}
}
