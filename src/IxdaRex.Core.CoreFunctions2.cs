/*
 * Defines sentinel floats that mark special timing states, a NaN-aware comparison with tolerance,
 * and formatters that turn a timing into display text. The sentinels are consecutive integers
 * starting at -4194304, and the formatters check for them before formatting real values.
 */
#pragma warning disable CS1584,CS1581
namespace IxdaRex {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Globalization;

    public static class NetworkSet {

        public const int keywordsList = -4194304;
        /// <summary>
        /// 4194304 is 2^22, below 2^24, so each sentinel is an exact float and the == tests in the
        /// checks below are reliable.
        /// </summary>
        public static readonly float bal = keywordsList + 0f;
        public static readonly float pathHandle = keywordsList + 1f;
        public static readonly float userData = keywordsList + 2f;
        public static readonly float versionLength = keywordsList + 3f;
        public static readonly float nodeMap = keywordsList + 4f;

        /// <summary>
        /// Two NaNs count as equal, and a single NaN never matches. Otherwise the values match when
        /// their difference is strictly below tolerance: 1.0 and 1.005 with tolerance 0.01 match,
        /// and 1.0 and 1.02 do not.
        /// </summary>
        public static bool ReduceMethod(float value, float other, float tolerance) {
            if (float.IsNaN(value) && float.IsNaN(other))
                return true;

            if (float.IsNaN(value) || float.IsNaN(other))
                return false;

            if (value == other)
                return true;

            // a normal comparison with fudge room as determined by the tolerance.
            return Math.Abs(value - other) < tolerance;
        }

        public static bool UncheckGroup(float value) => value == bal;
        public static bool UpdateMemory(float value) => UncheckGroup(value) || IncreaseActivity(value);
        public static bool LoadPackage(float value) => value == nodeMap;
        /// <summary>
        /// True for any negative value, including every sentinel.
        /// </summary>
        public static bool ClearOutline(float value) => value < 0f;
        public static bool ClearTemplate(float value) => value == userData;
        public static bool IncreaseActivity(float value) => value == pathHandle;

        public static string UnregisterView(float value, int precision = 2, string suffix = " ms",
            IFormatProvider formatProvider = null) {
            if (formatProvider == null) formatProvider = CultureInfo.CurrentUICulture;

            // The check order matters: the bal sentinel gets its own text, and any other negative
            // value is caught by the next test. NaN fails every comparison, so it reaches the
            // third check.
            if (UncheckGroup(value))
                return ImageStream.ReduceMethod(15671);

            if (ClearOutline(value))
                return ImageStream.ReduceMethod(63106);

            if (IncreaseActivity(value) || float.IsNaN(value) || value < 0f)
                return ImageStream.ReduceMethod(63113);

            // The format string is built around precision. The value is then formatted with
            // formatProvider, and the suffix is added.
            var format =
                ImageInvoker.ReduceMethod(ImageStream.ReduceMethod(63116), precision, ImageStream.ReduceMethod(12511));
            return PackageConverter.ReduceMethod(string.Format(formatProvider, format, value), suffix);
        }

        public static string HidePage(float value) {
            if (UncheckGroup(value))
                return string.Empty;

            if (ClearOutline(value))
                return ImageStream.ReduceMethod(63106);

            if (IncreaseActivity(value) || float.IsNaN(value) || value < 0f)
                return ImageStream.ReduceMethod(63113);

            // Math.Round takes the float as a double and rounds halves to even, so 2.5 gives 2 and
            // 3.5 gives 4.
            return string.Format(ImageStream.ReduceMethod(63125), Math.Round(value));
        }

        public static string UnregisterView(TimeSpan time)
            => UnregisterView(time.Ticks / 10000, precision: 2, suffix: ImageStream.ReduceMethod(13561), formatProvider: TreeNodeDesigner.keywordsList);
    }
}
