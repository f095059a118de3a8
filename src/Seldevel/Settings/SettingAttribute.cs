/*
 * Attribute carrying a property's default value, its platform and whether it may be copied. The
 * constructor that takes a Type converts the string default: to a TimeSpan or a DateTime when the
 * matching type check passes, or to a comma-split list for List<string>. Any other type keeps the
 * string as given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using IxdaRex;
using Seldevel.Common;

namespace Seldevel.Settings
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class SettingAttribute : Attribute
	{
		public object DefaultValue;

		public ProductOS Platform;

		/// <summary>
		/// Stays true unless set otherwise, both in the parameterless form and with named
		/// arguments.
		/// </summary>
		public bool CanCopy = true;

		public SettingAttribute()
		{
		}

		public SettingAttribute(object defaultValue, ProductOS platform = ProductOS.NotSpecified, bool canCopy = true)
		{
			DefaultValue = defaultValue;
			Platform = platform;
			CanCopy = canCopy;
		}

		public SettingAttribute(Type type, string defaultValue)
		{
			if (ActivatorSettings.ReduceMethod(type, Type.GetTypeFromHandle(ResourceLayout.ReduceMethod())))
			{
				// The format's text is hidden here: where the default does not match it, the
				// default is read as invariant text.
				try { DefaultValue = TimeSpan.ParseExact(defaultValue, ImageStream.ReduceMethod(11956), CultureInfo.InvariantCulture); }
				catch (FormatException) { DefaultValue = TimeSpan.Parse(defaultValue, CultureInfo.InvariantCulture); }
				// Returns here so the later type checks cannot overwrite the parsed TimeSpan.
				return;
			}
			if (ActivatorSettings.ReduceMethod(type, Type.GetTypeFromHandle(AssemblyQueue.ReduceMethod())))
			{
				try { DefaultValue = DateTime.ParseExact(defaultValue, ImageStream.ReduceMethod(11956), CultureInfo.InvariantCulture); }
				catch (FormatException) { DefaultValue = DateTime.Parse(defaultValue, CultureInfo.InvariantCulture); }
				return;
			}
			if (ActivatorSettings.ReduceMethod(type, typeof(List<string>)))
			{
				// Split keeps empty items and does not trim: "a,,b" gives three entries, "a, b"
				// gives "a" and " b", and an empty string gives one empty entry.
				DefaultValue = new List<string>(defaultValue.Split(','));
			}
			else
			{
				DefaultValue = defaultValue;
			}
		}
	}
}
