/*
 * Turns an enum value into display text for one-way bindings. The text is the member's Description
 * attribute if it has one, otherwise the member's name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace IxdaRex
{
    public class OptionsOptions : IValueConverter
    {
        #region Convert

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string desc = null;
            if (value != null)
                try
                {
                    // A non-enum value makes Enum.GetName throw, and the empty catch turns that
                    // into Binding.DoNothing, leaving the target unchanged.
                    Type enumType = value.GetType();

                    // Returns null for a value with no named member, such as a cast number outside
                    // the enum. That leaves desc null, so Convert returns Binding.DoNothing.
                    string enumName = Enum.GetName(enumType, value);
                    if (enumName != null)
                    {
                        FieldInfo fieldInfo = enumType.GetField(enumName);

                        if (Attribute.IsDefined(fieldInfo, typeof(DescriptionAttribute)))
                        {
                            DescriptionAttribute attr =
                            Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute)) as DescriptionAttribute;
                            if (attr != null)
                            {
                                desc = attr.Description;
                            }
                        }

                        if (desc == null)
                            desc = enumName;
                    }
                }
                catch { }

            return desc ?? Binding.DoNothing;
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
