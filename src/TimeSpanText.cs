using System;

namespace IxdaRex
{
    /// <summary>
    /// A time graph's period as its label shows it: the largest whole unit, e.g. "10 min", "2 h".
    /// </summary>
    public static class TimeSpanText
    {
        public static string ToDisplayString(this TimeSpan period)
        {
            if (period.TotalDays >= 1 && period.TotalDays % 1 == 0)
                return period.TotalDays + " d";
            if (period.TotalHours >= 1 && period.TotalHours % 1 == 0)
                return period.TotalHours + " h";
            if (period.TotalMinutes >= 1 && period.TotalMinutes % 1 == 0)
                return period.TotalMinutes + " min";
            return Math.Round(period.TotalSeconds, 1) + " s";
        }
    }
}
