/*
 * A binding converter that inverts visibility. Visible becomes Collapsed, and every other input
 * becomes Visible, including Hidden, Collapsed, null and non-Visibility values.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxdaRex
{
	public class GroupLayout : IValueConverter
	{
		public object Convert
			(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => ((value as Visibility?) ?? Visibility.Collapsed) == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
		/// <summary>
		/// ConvertBack applies the same inversion, so a two-way binding flips the value in both
		/// directions.
		/// </summary>
		public object ConvertBack
			(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => Convert(value, targetType, parameter, culture);
	}
}
