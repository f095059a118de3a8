using System;

namespace IxdaRex
{
    /// <summary>
    /// The left edge of a time window from its right edge and its span.
    /// </summary>
    public static class DateUtil
    {
        public static DateTime GetLeftTime(DateTime rightTime, TimeSpan period)
        {
            return rightTime - period;
        }

        public static DateTime GetLeftTime(DateTime rightTime, long periodTicks)
        {
            return rightTime.AddTicks(-periodTicks);
        }
    }
}
