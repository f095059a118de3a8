/*
 * Converts a bound DateTime to local time for display. Any other value returns Binding.DoNothing,
 * leaving the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxdaRex
{
    public class SelectionLoader : IValueConverter
    {
        #region Convert

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object returnValue = Binding.DoNothing;
            DateTime? date = value as DateTime?;
            if (date.HasValue)
            {
                // ToLocalTime treats Utc and Unspecified kinds as UTC and converts them, and
                // leaves Local values unchanged.
                returnValue = date.Value.ToLocalTime();
            }

            return returnValue;
        }

        #endregion

        #region ConvertBack

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
