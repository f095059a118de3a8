using System;

namespace IxdaRex
{
    /// <summary>
    /// Times as stored in the session database and licence data: milliseconds since 1970-01-01 UTC.
    /// </summary>
    internal static class PluginLoader
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal static DateTime ClearTemplate(long milliseconds)
        {
            return Epoch.AddMilliseconds(milliseconds);
        }

        internal static long ClearOutline(DateTime time)
        {
            return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// The time query argument of a hub start request: now, plus an offset in milliseconds.
        /// </summary>
        internal static (string param, object value) ResetData(long offsetMilliseconds)
        {
            return ("time", ClearOutline(DateTime.UtcNow) + offsetMilliseconds);
        }

        /// <summary>
        /// The start of the period of the given length in ticks that holds the time.
        /// </summary>
        internal static DateTime UncheckGroup(this DateTime time, long periodTicks)
        {
            return new DateTime(time.Ticks - time.Ticks % periodTicks, time.Kind);
        }

        /// <summary>
        /// A time as text for names, such as a new squad's default description.
        /// </summary>
        internal static string LoadBitmap(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH.mm.ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
