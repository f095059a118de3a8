using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace IxdaRex
{
	public abstract class DriveSet : QueueAttribute
	{
		protected DriveSet() {
		}
		/// <summary>
		/// Subclasses fill this list; the property exposes it without allowing callers to add to
		/// it.
		/// </summary>
		protected List<ActivatorResolver> keywordsList = new List<ActivatorResolver>();
		public IEnumerable<ActivatorResolver> ReduceMethod => keywordsList;
		/// <summary>
		/// Sets the property named by a legacy key (ignoring case) from its value, and adds a notice
		/// for it: a key with no property is not migrated; an obsolete property is not migrated
		/// either; one marked StreamOptions is migrated with a change; one with a display name is
		/// migrated; the rest are kept for information. IconStream members are ignored in the lists.
		/// </summary>
		public void UncheckGroup(string key, object value)
		{
			PropertyInfo property = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, key, StringComparison.InvariantCultureIgnoreCase));
			if (property == null)
			{
				keywordsList.Add(new ActivatorResolver { Name = key, Level = ActionEditor.versionLength });
				return;
			}
			property.SetValue(this, ConvertValue(value, property.PropertyType));

			ActivatorResolver notice = new ActivatorResolver
			{
				Name = property.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? property.Name,
				Level = ActionEditor.userData,
				Ignored = property.GetCustomAttribute<IconStream>() != null,
				Link = property.GetCustomAttribute<OutlineQueue>()?.Link
			};
			ObsoleteAttribute obsolete = property.GetCustomAttribute<ObsoleteAttribute>();
			StreamOptions changed = property.GetCustomAttribute<StreamOptions>();
			if (obsolete != null)
			{
				notice.Level = ActionEditor.versionLength;
				notice.Description = obsolete.Message;
			}
			else if (changed != null)
			{
				notice.Level = ActionEditor.pathHandle;
				notice.Description = changed.Description;
			}
			else if (property.GetCustomAttribute<DisplayNameAttribute>() != null)
			{
				notice.Level = ActionEditor.keywordsList;
			}
			keywordsList.Add(notice);
		}
		private static object ConvertValue(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
			if (text.Length == 0 && target != type)
			{
				return null;
			}
			if (target.IsEnum)
			{
				return Enum.Parse(target, text, true);
			}
			if (target == typeof(bool))
			{
				// The legacy files store flags as numbers.
				int number;
				return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number != 0 : bool.Parse(text);
			}
			return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
		}
	}
}
