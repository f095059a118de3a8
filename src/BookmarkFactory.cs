/*
 * Defines the columns of a grid of ProjectSet rows. Each column turns a row into display text
 * through GetText and orders two rows through Compare, the IComparer method used for sorting.
 * GridColumn holds the shared display settings, and only Name, Visible and PreferredWidth are
 * written to JSON. HintColumnBase and ColumnBase read the first entry of StatsNeeded from the
 * row's Stats, while PingColumnBase formats float stats and picks how many decimals fit the column
 * width. The concrete columns set their captions, widths and stat names in their constructors, and
 * several replace GetText and Compare to read row properties directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
	/// <summary>
	/// OptIn means only members marked JsonProperty are serialized, which here are Name, Visible
	/// and PreferredWidth; every other setting comes from the constructors.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class GridColumn : System.Collections.Generic.IComparer<ProjectSet>
	{
		private string name;
		private string type;
		private string hint;
		private string caption;
		private string menuCaption;
		private TextMeasurer textMeasurer;
		/// <summary>
		/// A flags value, so a column starts in both the Editor and Report grids; NameColumn and
		/// SentinelColumn narrow it to Editor only.
		/// </summary>
		private ConnectionSet gridType = ConnectionSet.Editor | ConnectionSet.Report;
		private ColumnAlignment align;
		private bool canChangeVisible;
		private float sizeAbility;
		private bool visible;
		protected float preferredWidth;
		/// <summary>
		/// Stat names the column reads; the base GetText and Compare implementations use only the
		/// first entry.
		/// </summary>
		private string[] statsNeeded;

		[JsonProperty]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public string Hint
		{
			get
			{
				return hint;
			}
			set
			{
				hint = value;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		public string MenuCaption
		{
			get
			{
				return menuCaption;
			}
			set
			{
				menuCaption = value;
			}
		}

		public TextMeasurer TextMeasurer
		{
			get
			{
				return textMeasurer;
			}
			set
			{
				textMeasurer = value;
			}
		}

		public ConnectionSet GridType
		{
			get
			{
				return gridType;
			}
			set
			{
				gridType = value;
			}
		}

		public ColumnAlignment Align
		{
			get
			{
				return align;
			}
			set
			{
				align = value;
			}
		}

		public bool CanChangeVisible
		{
			get
			{
				return canChangeVisible;
			}
			set
			{
				canChangeVisible = value;
			}
		}

		public float SizeAbility
		{
			get
			{
				return sizeAbility;
			}
			set
			{
				sizeAbility = value;
			}
		}

		[JsonProperty]
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		/// <summary>
		/// Property PreferredWidth
		/// </summary>
		[JsonProperty]
		public float PreferredWidth
		{
			get
			{
				return preferredWidth;
			}
			set
			{
				// The setter goes through a virtual hook so PingColumnBase can react to width
				// changes. Derived constructors assign PreferredWidth, so the override also runs
				// during construction.
				set_PreferredWidthOverride(value);
			}
		}

		protected virtual void set_PreferredWidthOverride(float value)
		{
			preferredWidth = value;
		}

		public string[] StatsNeeded
		{
			get
			{
				return statsNeeded;
			}
			set
			{
				this.statsNeeded = value;
			}
		}

		public virtual string GetText(ProjectSet inst)
		{
			return string.Empty;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the clone shares the StatsNeeded array with the
		/// original, and for PingColumnBase it also shares the width cache.
		/// </summary>
		public object CloneColumn()
		{
			return MemberwiseClone();
		}

		public abstract int Compare(ProjectSet x, ProjectSet y);
	}

	public class HintColumnBase : GridColumn
	{
		public HintColumnBase()
		{
			Align = ColumnAlignment.Left;
		}

		/// <summary>
		/// Orders rows by ordinal comparison of their displayed text, treating null text as empty,
		/// so the order follows character codes and not culture.
		/// </summary>
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			string sx = GetText(x);
			string sy = GetText(y);

			if (sx == null)
				sx = String.Empty;

			return string.CompareOrdinal(sx, sy ?? String.Empty);
		}

		public override string GetText(ProjectSet settings)
		{
			// Looks up the first stat name in the row's StatDefs and formats that stat with
			// format_string; a null row or no stat names gives an empty string.
			if (settings != null && StatsNeeded?.Length > 0)
			{
				return settings.Stats[settings.Stats.StatDefs[StatsNeeded[0]]].format_string() ?? String.Empty;
			}

			return string.Empty;
		}
	}

	public class ColumnBase : HintColumnBase
	{
		public ColumnBase()
		{
			Align = ColumnAlignment.Center;
		}

		/// <summary>
		/// Compares the first stat as a nullable int. When a row has no Stats, the null-conditional
		/// skips the whole lookup, and Nullable.Compare places null before any value.
		/// </summary>
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			var a = x.Stats?.GetValue<int?>(x.Stats.StatDefs[StatsNeeded[0]], null);
			var b = y.Stats?.GetValue<int?>(y.Stats.StatDefs[StatsNeeded[0]], null);
			return Nullable.Compare(a, b);
		}
	}

	public class PingColumnBase : HintColumnBase
	{
		/// <summary>
		/// min_precision and precision bound the decimal counts tried by
		/// calc_preferred_decimal_digits, and speclength is the number of integer digits in the
		/// measured sample text.
		/// </summary>
		public int min_precision;
		public int precision = 2;
		public int speclength = 4;
		/// <summary>
		/// Set when a width change would alter the decimal count; ToString clears it after
		/// formatting.
		/// </summary>
		public bool check_preferred_width_change;

		/// <summary>
		/// The decimal count ToString currently uses, starting equal to precision's default of 2.
		/// </summary>
		private int _PreferredDecimalDigits = 2;
		/// <summary>
		/// Measured widths of sample strings keyed by decimal count, created and filled on first
		/// need.
		/// </summary>
		private Dictionary<int, float> _PreferredDecimalDigitsCache;
		/// <summary>
		/// The width last used to compute the decimal count; it starts at 0, so the first ToString
		/// call with a nonzero width recomputes.
		/// </summary>
		private float PrevPreferredWidth;

		public PingColumnBase()
		{
			Align = ColumnAlignment.Center;
		}

		protected override void set_PreferredWidthOverride(float value)
		{
			if (!check_preferred_width_change)
			{
				// This only raises the flag. The decimal count is computed here while
				// PreferredWidth still holds the old value, because the new one is stored after
				// this check.
				if (PreferredWidth != value)
				{
					if ((_PreferredDecimalDigits != calc_preferred_decimal_digits()))
					{
						check_preferred_width_change = true;
					}
				}
			}

			preferredWidth = value;
		}

		public override int Compare(ProjectSet x, ProjectSet y)
		{
			// Same as ColumnBase.Compare, but reads the stat as a nullable float.
			var a = x.Stats?.GetValue<float?>(x.Stats.StatDefs[StatsNeeded[0]], null);
			var b = y.Stats?.GetValue<float?>(y.Stats.StatDefs[StatsNeeded[0]], null);
			return Nullable.Compare(a, b);
		}

		/// <summary>
		/// Returns the largest decimal count, from precision down to min_precision, whose sample
		/// fits PreferredWidth. With precision 2 and speclength 4 it measures "9999.99", then
		/// "9999.9" if that is too wide; if neither fits, the loop ends at min_precision 0 without
		/// measuring "9999". With no TextMeasurer it returns precision unchanged.
		/// </summary>
		int calc_preferred_decimal_digits()
		{
			int nd = precision;
			for (; nd > min_precision && TextMeasurer != null; nd--)
			{
				if (_PreferredDecimalDigitsCache == null)
					_PreferredDecimalDigitsCache = new System.Collections.Generic.Dictionary<int, float>();
				float cached;
				if (!_PreferredDecimalDigitsCache.TryGetValue(nd, out cached))
				{
					string tocmp = new string('9', speclength);
					if (nd > 0)
						tocmp = tocmp + "." + new string('9', nd);
					cached = TextMeasurer.Measure(this, tocmp);
					_PreferredDecimalDigitsCache.Add(nd, cached);
				}
				if (cached <= PreferredWidth)
					break;
			}
			return nd;
		}

		/// <summary>
		/// Formats with fixed-point "f" plus the chosen decimal count, so 12.345 with two decimals
		/// gives "12.35", using the current culture's separator. Null and NaN give an empty string.
		/// </summary>
		public string ToString(float? value)
		{
			if (value != null)
			{
				if (float.IsNaN(value.Value))
				{
					return string.Empty;
				}

				// Recomputes the decimal count only when the width changed since the last call, so
				// the text is not remeasured for every cell.
				if (PrevPreferredWidth != PreferredWidth)
				{
					PrevPreferredWidth = PreferredWidth;
					_PreferredDecimalDigits = calc_preferred_decimal_digits();
				}

				check_preferred_width_change = false;
				return value.Value.ToString("f" + _PreferredDecimalDigits.ToString());
			}

			return String.Empty;
		}

		public override string GetText(ProjectSet inst)
		{

			if (inst != null && StatsNeeded?.Length > 0)
			{
				// Reads the first stat as a nullable float; the text is empty when the row, the
				// stat names, Stats or the value is missing.
				float? value = inst.Stats?.GetValue<float?>(inst.Stats.StatDefs[StatsNeeded[0]], null);
				if (value != null)
				{
					return ToString((float)value);
				}
			}

			return String.Empty;
		}
	}

	public class ErrorColumn : ColumnBase
	{
		public const string StatName = "Err";

		public ErrorColumn()
		{
			Name = PluginStringConstants.header_loss;
			Caption = PluginStringConstants.header_loss;
			MenuCaption = PluginStringConstants.header_loss_menu;
			Hint = PluginStringConstants.header_loss_desc;
			CanChangeVisible = true;
			SizeAbility = 0.0f;
			StatsNeeded = new string[] { PluginStringConstants.loss_count_stat_name };
			Visible = false;
			PreferredWidth = 45;
		}

		/// <summary>
		/// Reads LostPacketCount rather than the stat named in StatsNeeded, and shows it only when
		/// above zero, so a row with no losses is blank.
		/// </summary>
		public override string GetText(ProjectSet inst)
		{
			if (inst != null)
			{
				int retriesCount = inst.LostPacketCount;
				if (retriesCount > 0)
					return retriesCount.ToString();
			}

			return String.Empty;
		}

		/// <summary>
		/// A null row gives a null count, which Nullable.Compare sorts before any number.
		/// </summary>
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			var retriesCount_x = x?.LostPacketCount;
			var retriesCount_y = y?.LostPacketCount;
			return Nullable.Compare(retriesCount_x, retriesCount_y);

		}
	}

	public class CountColumn : ColumnBase
	{
		public const string StatName = "Count";

		public CountColumn()
		{
			Name = PluginStringConstants.header_count;
			Caption = PluginStringConstants.header_count;
			MenuCaption = PluginStringConstants.header_count;
			Hint = PluginStringConstants.header_count_desc;
			CanChangeVisible = true;
			SizeAbility = 0.0f;
			StatsNeeded = new string[] { PluginStringConstants.sentent_count_stat_name };
			Visible = true;
			PreferredWidth = 50;
		}

		public override string GetText(ProjectSet inst)
		{
			// The text stays blank unless the row has a non-empty Host. The comparison with false
			// is true both when Host is null and when IsEmpty returns true.
			if (inst == null || inst.Host?.IsEmpty() != false)
			{
				return "";
			}

			return inst.TotalPacketCount.ToString();
		}

		public override int Compare(ProjectSet x, ProjectSet y)
		{
			var a = x?.TotalPacketCount;
			var b = y?.TotalPacketCount;
			return Nullable.Compare(a, b);
		}
	}

	public class NameColumn : HintColumnBase
	{
		public const string StatName = "ConfigName";

		public NameColumn()
		{
			Name = PluginStringConstants.config_name_stat_name;
			Caption = PluginStringConstants.header_target_name;
			MenuCaption = PluginStringConstants.header_target_name;
			Hint = PluginStringConstants.header_target_name_desc;
			CanChangeVisible = true;
			SizeAbility = 1.5f;
			StatsNeeded = new string[] { PluginStringConstants.config_name_stat_name };
			Visible = true;
			PreferredWidth = 120;
			// Restricts this column to the Editor grid, removing Report from the default flags.
			GridType = ConnectionSet.Editor;
		}

		public override string GetText(ProjectSet inst)
		{
			if (inst == null)
				return string.Empty;

			return inst.ConfigName;
		}
	}

	public class SentinelColumn : HintColumnBase
	{
		public const string StatName = "Agent";
		public const string DefaultSentinel = "Local Machine";

		public SentinelColumn()
		{
			Name = PluginStringConstants.header_sentinel_name;
			Caption = PluginStringConstants.header_sentinel_name;
			MenuCaption = PluginStringConstants.header_sentinel_name;
			Hint = PluginStringConstants.header_sentinel_name_desc;
			CanChangeVisible = true;
			SizeAbility = 1.5f;
			StatsNeeded = new string[] { PluginStringConstants.sentinel_name_stat_name };
			Visible = true;
			PreferredWidth = 50;
			GridType = ConnectionSet.Editor;
		}

		public override string GetText(ProjectSet inst)
		{
			if (inst != null)
			{
				// A null or empty sentinel name is shown as the local sentinel text.
				return String.IsNullOrEmpty(inst.SentinelName) ? PluginStringConstants.local_sentinel : inst.SentinelName;
			}

			return string.Empty;
		}
	}

	/// <summary>
	/// Uses the width-based decimal formatting of PingColumnBase. The three time columns differ
	/// only in their text, stat name and default visibility.
	/// </summary>
	public class TimeAverageColumn : PingColumnBase
	{
		public const string StatName = "Average";

		public TimeAverageColumn()
		{
			Name = PluginStringConstants.cur_stat_name;
			Caption = PluginStringConstants.header_avg;
			MenuCaption = PluginStringConstants.header_avg_menu;
			Hint = PluginStringConstants.header_avg_desc;
			CanChangeVisible = true;
			SizeAbility = 0.0f;
			StatsNeeded = new string[] { PluginStringConstants.cur_stat_name };
			Visible = true;
			PreferredWidth = 45;
		}
	}

	public class TimeMinimumColumn : PingColumnBase
	{
		public const string StatName = "Minimum";

		public TimeMinimumColumn()
		{
			Name = PluginStringConstants.recentMinTime_stat_name;
			Caption = PluginStringConstants.header_min;
			MenuCaption = PluginStringConstants.header_min_menu;
			Hint = PluginStringConstants.header_min_desc;
			CanChangeVisible = true;
			SizeAbility = 0.0f;
			StatsNeeded = new string[] { PluginStringConstants.recentMinTime_stat_name };
			Visible = true;
			PreferredWidth = 45;
		}
	}

	public class TimeMaximumColumn : PingColumnBase
	{
		public const string StatName = "Maximum";

		public TimeMaximumColumn()
		{
			Name = PluginStringConstants.recentMaxTime_stat_name;
			Caption = PluginStringConstants.header_max;
			MenuCaption = PluginStringConstants.header_max_menu;
			Hint = PluginStringConstants.header_max_desc;
			CanChangeVisible = true;
			SizeAbility = 0.0f;
			StatsNeeded = new string[] { PluginStringConstants.recentMaxTime_stat_name };
			Visible = false;
			PreferredWidth = 45;
		}
	}
}
