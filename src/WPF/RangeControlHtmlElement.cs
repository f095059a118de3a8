/*
 * Exposes a range input's min, max, step and value attributes as floats, parsed and written in the
 * invariant culture so 0.5 is stored as "0.5" whatever the UI locale. Each setter writes only when
 * the attribute text differs from the new value's invariant string. ProcessMutation routes an
 * attribute mutation to the one matching delegate, passing the freshly parsed value.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using Seldevel.ScriptedDOMPage;
using System;
using System.Globalization;

namespace IxdaRex.WPF
{
	public class RangeControlHtmlElement : ControlHtmlElement
	{
		/// <summary>
		/// These are plain delegate fields. ProcessMutation skips any that is not assigned when a
		/// matching attribute changes.
		/// </summary>
		public Action<RangeControlHtmlElement, float> MinChanged;
		public Action<RangeControlHtmlElement, float> MaxChanged;
		public Action<RangeControlHtmlElement, float> StepChanged;
		public Action<RangeControlHtmlElement, float> ValueChanged;

		/// <summary>
		/// No input type is checked here, so any input element is accepted.
		/// </summary>
		public RangeControlHtmlElement( IHtmlInputElement htmlElement, ConditionProvider invokeOnUIThread ) : base( htmlElement, invokeOnUIThread )
		{
		}
		public IHtmlInputElement HtmlElement => (IHtmlInputElement)base.HtmlElement;
		public float Min
		{
			get
			{
				// The attribute must be present and numeric, since float.Parse throws on a null or
				// non-numeric string; the other three getters share this rule.
				return float.Parse( HtmlElement.GetAttribute( "min" ), NumberStyles.Float, CultureInfo.InvariantCulture );
			}
			set
			{
				// The comparison is textual, so an attribute of "1.0" set to 1 is rewritten as "1"
				// even though the numbers are equal.
				if( HtmlElement.GetAttribute( "min" ) != value.ToString( CultureInfo.InvariantCulture ) )
				{
					HtmlElement.SetAttribute( "min", value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
				}
			}
		}
		public float Max
		{
			get
			{
				return float.Parse( HtmlElement.GetAttribute( "max" ), NumberStyles.Float, CultureInfo.InvariantCulture );
			}
			set
			{
				if( HtmlElement.GetAttribute( "max" ) != value.ToString( CultureInfo.InvariantCulture ) )
				{
					HtmlElement.SetAttribute( "max", value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
				}
			}
		}
		public float Step
		{
			get
			{
				return float.Parse( HtmlElement.GetAttribute( "step" ), NumberStyles.Float, CultureInfo.InvariantCulture );
			}
			set
			{
				if( HtmlElement.GetAttribute( "step" ) != value.ToString( CultureInfo.InvariantCulture ) )
				{
					HtmlElement.SetAttribute( "step", value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
				}
			}
		}
		public float Value
		{
			get
			{
				return float.Parse( HtmlElement.GetAttribute( "value" ), NumberStyles.Float, CultureInfo.InvariantCulture );
			}
			set
			{
				if( HtmlElement.GetAttribute( "value" ) != value.ToString( CultureInfo.InvariantCulture ) )
				{
					HtmlElement.SetAttribute( "value", value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
				}
			}
		}
		public override string Type => "range";
		protected override void ProcessMutation( IMutationRecord record )
		{
			base.ProcessMutation( record );
			// Only attribute mutations are dispatched; child-list and other records reach just the
			// base handler.
			if( record.Type == "attributes" )
			{
				if( record.AttributeName == "min")
				{
					MinChanged?.Invoke( this, Min );
				}else if ( record.AttributeName == "max" )
				{
					MaxChanged?.Invoke( this, Max );
				}else if( record.AttributeName == "step" )
				{
					StepChanged?.Invoke( this, Step );
				}else if( record.AttributeName == "value")
				{
					ValueChanged?.Invoke( this, Value );
				}
			}
		}
	}
}
