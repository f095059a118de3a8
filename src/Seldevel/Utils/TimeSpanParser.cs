using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Seldevel.Utils
{
	/// <summary>
	/// Reads and writes time spans as people type them: "60 minutes", "1 hour 30 minutes",
	/// "100 years" (a month is 30 days, a year 365).
	/// </summary>
	public static class TimeSpanParser
	{
		private static readonly Tuple<string, string[], TimeSpan>[] Units =
		{
			Tuple.Create("year", new[] { "y", "yr", "yrs", "year", "years" }, TimeSpan.FromDays(365)),
			Tuple.Create("month", new[] { "mo", "month", "months" }, TimeSpan.FromDays(30)),
			Tuple.Create("week", new[] { "w", "wk", "wks", "week", "weeks" }, TimeSpan.FromDays(7)),
			Tuple.Create("day", new[] { "d", "day", "days" }, TimeSpan.FromDays(1)),
			Tuple.Create("hour", new[] { "h", "hr", "hrs", "hour", "hours" }, TimeSpan.FromHours(1)),
			Tuple.Create("minute", new[] { "m", "min", "mins", "minute", "minutes" }, TimeSpan.FromMinutes(1)),
			Tuple.Create("second", new[] { "s", "sec", "secs", "second", "seconds" }, TimeSpan.FromSeconds(1)),
		};

		private static readonly Regex Part = new Regex(@"\G\s*(\d+(?:\.\d+)?)\s*([a-zA-Z]+)\s*,?", RegexOptions.Compiled);

		/// <summary>
		/// Throws FormatException for text that is not number-unit pairs.
		/// </summary>
		public static TimeSpan TimeSpanFromString(string text)
		{
			var result = TimeSpan.Zero;
			int position = 0;
			text = (text ?? string.Empty).Trim();
			while (position < text.Length)
			{
				var match = Part.Match(text, position);
				if (!match.Success)
					throw new FormatException(string.Format("'{0}' is not a time span such as \"60 minutes\".", text));
				var unit = Units.FirstOrDefault(u => u.Item2.Contains(match.Groups[2].Value.ToLowerInvariant()));
				if (unit == null)
					throw new FormatException(string.Format("'{0}' is not a unit of time.", match.Groups[2].Value));
				result += TimeSpan.FromTicks((long)(double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * unit.Item3.Ticks));
				position = match.Index + match.Length;
			}
			if (position == 0)
				throw new FormatException("An empty text is not a time span.");
			return result;
		}

		/// <summary>
		/// "1 hour 30 minutes"; with largestUnitOnly, just "1 hour".
		/// </summary>
		public static string TimeSpanToDisplay(TimeSpan timeSpan, bool largestUnitOnly = false)
		{
			var parts = new List<string>();
			var rest = timeSpan.Duration();
			foreach (var unit in Units)
			{
				long count = rest.Ticks / unit.Item3.Ticks;
				if (count == 0)
					continue;
				parts.Add(count + " " + unit.Item1 + (count == 1 ? "" : "s"));
				rest -= TimeSpan.FromTicks(count * unit.Item3.Ticks);
				if (largestUnitOnly)
					break;
			}
			return parts.Count == 0 ? "0 seconds" : string.Join(" ", parts);
		}
	}
}
