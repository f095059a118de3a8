/*
 * Holds a range as two long tick counts, with -1 marking an unset bound, and provides inclusive
 * containment tests, a null-aware value comparison and two text forms that read the ticks as
 * DateTime values.
 */
using System;

namespace IxdaRex
{
    /// <summary>Describes a time range.</summary>
    public class AddinFactory
    {
        public AddinFactory()
        {
            Start = -1;
            End = -1;
        }

        public long Start
        {
            get;
            set;
        }

        public long End
        {
            get;
            set;
        }

        /// <summary>Gets an unset range.</summary>
        public static AddinFactory ReduceMethod
        {
            get
            {
                return new AddinFactory();
            }
        }

        public bool UncheckGroup()
        {
            return Start == -1 ||
                End == -1;
        }

        public override bool Equals(object obj)
        {
            // Reference equality only; two ranges with equal bounds match through UpdateMemory but
            // not through Equals.
            return obj == this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool UpdateMemory(AddinFactory first, AddinFactory second)
        {
            // True when both are null, or both are non-null and share a reference or have equal
            // Start and End; exactly one null gives false.
            return first == null &&
                second == null ||
                first != null &&
                second != null &&
                (first == second ||
                (first.End == second.End && first.Start == second.Start));
        }

        public static bool LoadPackage(AddinFactory first, AddinFactory second)
        {
            return !UpdateMemory(first, second);
        }

        public bool ClearOutline(long value)
        {
            // Both ends are inclusive; for an unset range of -1 to -1 only -1 passes.
            return Start <= value &&
                value <= End;
        }

        public bool ClearOutline(AddinFactory other)
        {
            // Inclusive on both sides: Start 5, End 10 contains 5..10 and 7..9 but not 4..10.
            return Start <= other.Start && other.End <= End;
        }

        public override string ToString()
        {
            // Math.Max turns an unset -1 into tick 0, since DateTime rejects negative ticks.
            return string.Format(ImageStream.ReduceMethod(13531),
                new DateTime(Math.Max(0L, Start)), new DateTime(Math.Max(0L, End)));
        }

        /// <summary>Constructs a date that's understandable to the user. It removes useless formatting like the seconds.</summary>
        /// <returns>A friendly representation of the start and end dates.</returns>
        public string ClearTemplate()
        {
            // Ticks are read as UTC and converted to local time, so the checks below compare local
            // calendar days.
            DateTime from = DateTime.SpecifyKind(new DateTime(Math.Max(0L, Start)), DateTimeKind.Utc).ToLocalTime(),
                to = DateTime.SpecifyKind(new DateTime(Math.Max(0L, End)), DateTimeKind.Utc).ToLocalTime();
            System.Globalization.CultureInfo cI = System.Globalization.CultureInfo.CurrentUICulture;

            // The same instant prints one date and time, the same local day prints one date with
            // two times, and otherwise both dates and both times are printed.
            if (from == to)
                return string.Format(ImageStream.ReduceMethod(8371),
                    from.ToString(cI.DateTimeFormat.ShortDatePattern),
                    from.ToString(cI.DateTimeFormat.ShortTimePattern));

            if (from.Date == to.Date)
                return string.Format(ImageStream.ReduceMethod(18397),
                    from.ToString(cI.DateTimeFormat.ShortDatePattern),
                    from.ToString(cI.DateTimeFormat.ShortTimePattern),
                    to.ToString(cI.DateTimeFormat.ShortTimePattern));

            return string.Format(ImageStream.ReduceMethod(18424),
                from.ToString(cI.DateTimeFormat.ShortDatePattern),
                from.ToString(cI.DateTimeFormat.ShortTimePattern),
                to.ToString(cI.DateTimeFormat.ShortDatePattern),
                to.ToString(cI.DateTimeFormat.ShortTimePattern));
        }
    }
}
