/*
 * Converts a bound value to Visibility for one-way bindings. The result is visible only when the
 * value matches the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxdaRex
{
    public class BuilderAttribute : IValueConverter
    {
        #region Convert

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // object.Equals also compares types, so a bound int 1 against the XAML string
            // parameter "1" gives Collapsed.
            return Equals(value, parameter) ? Visibility.Visible : Visibility.Collapsed;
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
