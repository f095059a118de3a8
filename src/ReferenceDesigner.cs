/*
 * A one-way converter that turns a DateTime into local time.
 */
using System;
using System.Windows.Data;

namespace IxdaRex
{
	public class ReferenceDesigner : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Non-DateTime values return Binding.DoNothing, which leaves the target property
			// unchanged.
			object newValue = Binding.DoNothing;
			var isHandled = value as DateTime?;

			if (isHandled.HasValue) {
				newValue = isHandled.Value.ToLocalTime();
			}

			return newValue;
		}

		public object ConvertBack
			(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
	}
}
