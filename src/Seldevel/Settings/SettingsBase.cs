/*
 * Reflection-driven settings base: the constructor gives every property marked with
 * SettingAttribute its default, taken from an override set through UpdatePropDefault or else from
 * the best matching attribute. Serialize walks those same properties and writes only values that
 * differ from their defaults, recursing into nested objects and lists, so the JSON is sparse. The
 * Deserialize overloads rely on Json.NET calling the constructor first, which restores the
 * defaults the JSON leaves out, and then run Initialize.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Seldevel.Common;

namespace Seldevel.Settings {
	public abstract partial class SettingsBase {
		/// <summary>
		/// Example: [Setting("5")] on a double property yields the string "5", which
		/// Convert.ChangeType turns into 5.0; for a bool? property the conversion targets bool. A
		/// null default goes to SetValue unconverted.
		/// </summary>
		public SettingsBase() {
			var props = GetType ().GetProperties ().Where (prop => prop.IsDefined (typeof(SettingAttribute)));
			foreach (PropertyInfo prop in props) {
				var defaultVal = GetPropertyDefault (prop);
				if (defaultVal != null) {
					if (defaultVal.GetType () != prop.PropertyType) {
						defaultVal = Convert.ChangeType (defaultVal, Nullable.GetUnderlyingType (prop.PropertyType) ?? prop.PropertyType);
					}
				}
				prop.SetValue (this, defaultVal);
			}
		}

		/// <summary>
		/// Defaults changed by UpdatePropDefault, by declaring type and property name.
		/// </summary>
		private static readonly ConcurrentDictionary<Tuple<Type, string>, object> updatedDefaults = new ConcurrentDictionary<Tuple<Type, string>, object> ();

		/// <summary>
		/// A default changed by UpdatePropDefault wins. Otherwise a platform-specific attribute
		/// matching ProductInfo.ProductOS wins at once. Among non-specific ones, the last one seen
		/// wins. Returns null when none applies.
		/// </summary>
		private object GetPropertyDefault(PropertyInfo property) {
			object val = null;
			if (updatedDefaults.TryGetValue (Tuple.Create (property.DeclaringType, property.Name), out val)) {
				return val;
			}
			var attributs = property.GetCustomAttributes (typeof(SettingAttribute), false);
			for (int i = 0; i < attributs.Length; i++) {
				SettingAttribute setting = (SettingAttribute)attributs [i];
				if (setting.Platform == ProductOS.NotSpecified) {//rules for all the non-platform-specific ones
					val = setting.DefaultValue;
				} else if (setting.Platform == ProductInfo.ProductOS) {
					val = setting.DefaultValue;
					break;
				}
			}
			return val;
		}

		/// <summary>
		/// Changes the property's default for every later default lookup and serialization,
		/// whatever platform attributes it carries. Reflection builds a new attribute instance on
		/// each lookup, so the change is kept here and not in the attribute.
		/// </summary>
		protected void UpdatePropDefault( string propName, object defaultValue )
		{
			var prop = GetType().GetProperty(propName);
			updatedDefaults [Tuple.Create (prop.DeclaringType, prop.Name)] = defaultValue;
		}

		/// <summary>
		/// Called for each SettingsBase when deserializing
		/// </summary>
		public virtual void Initialize() {

		}

		public virtual void OnSerializing() {

		}

		public virtual void OnSerialized() {

		}

		public string Serialize() {
			JObject root = SerializeAsJObject();
			return JsonConvert.SerializeObject (root, Formatting.Indented);
		}

		public JObject SerializeAsJObject() {
			JObject root = new JObject ();
			LoadJObject (GetType (), this, root);
			return root;
		}

		/// <summary>
		/// Types written as plain JSON values; nullable wrappers are unwrapped first, so int?
		/// counts as primitive.
		/// </summary>
		private bool IsPrimitive(Type type) {
			type = Nullable.GetUnderlyingType (type) ?? type;
			return type.GetTypeInfo().IsPrimitive || type == typeof(decimal) || type == typeof(string) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type.GetTypeInfo().IsEnum;
		}

		/// <summary>
		/// Properties equal to their default are skipped, so a double holding 5 under
		/// [Setting("5")] is omitted while 10 is written. OnSerializing and OnSerialized bracket
		/// the walk for SettingsBase values, including nested ones. Values IsList accepts become
		/// arrays, and each element is written as an object of its own Setting properties.
		/// </summary>
		private void LoadJObject(Type type, object value, JObject parent) {
			if (value != null) {
				type = value.GetType ();
				if (value is SettingsBase) {
					((SettingsBase)value).OnSerializing ();
				}
			}
			var props = type.GetProperties().Where (prop => prop.IsDefined (typeof(SettingAttribute)));
			foreach (PropertyInfo prop in props) {
				var defaultValue = GetPropertyDefault (prop);
				if (defaultValue != null && defaultValue.GetType () != prop.PropertyType) {
					defaultValue = Convert.ChangeType (defaultValue, Nullable.GetUnderlyingType (prop.PropertyType) ?? prop.PropertyType);
				}
				var val = prop.GetValue (value);
				if (object.Equals (defaultValue, val))
					continue;

				if (IsPrimitive (prop.PropertyType)) {
					parent.Add (prop.Name, new JValue (val));
				} else if (IsList( prop.PropertyType, val)) {
					JArray tmpArray = new JArray ();
					System.Collections.IEnumerator enumerator = ((System.Collections.IEnumerable)val).GetEnumerator ();
					while(enumerator.MoveNext()){
						JObject tmp = new JObject ();
						LoadJObject (enumerator.Current.GetType (), enumerator.Current, tmp);
						tmpArray.Add (tmp);
					}					
					parent.Add (prop.Name, tmpArray);
				} else if (val is Image) {
					parent.Add (prop.Name, ((Image)val).Serialize ());
				} else if (val is Icon) {
					var iconObject = JObject.FromObject (val);
					parent.Add (prop.Name, iconObject);
				} else {
					JObject tmp = new JObject ();
					LoadJObject (prop.PropertyType, val, tmp);
					parent.Add (prop.Name, tmp);
				}
			}
			if (value is SettingsBase) {
				((SettingsBase)value).OnSerialized ();
			}
		}

		/// <summary>
		/// Requires identical runtime types and copies only properties whose first SettingAttribute
		/// allows copying; references are copied as they are, so nested objects end up shared.
		/// </summary>
		public virtual void CopyFrom(SettingsBase copyFrom) {
			if (copyFrom.GetType () != this.GetType ()) {
				throw new Exception ("Settings type mismatch. this.GetType(): " + this.GetType () + ", copyFrom.GetType(): " + copyFrom.GetType ());
			}

			var props = GetType ().GetProperties ().Where (prop => prop.IsDefined (typeof(SettingAttribute)));
			foreach (PropertyInfo prop in props) {
				SettingAttribute att = (SettingAttribute)prop.GetCustomAttributes (typeof(SettingAttribute), false).FirstOrDefault ();
				if (att.CanCopy) {
					prop.SetValue (this, prop.GetValue (copyFrom));
				}
			}
		}

		/// <summary>
		/// Json.NET runs the constructor first, so keys absent from the sparse JSON keep their
		/// defaults; Initialize then runs once on the result.
		/// </summary>
		public static T Deserialize<T>(string json) where T : SettingsBase{
			var settings = JsonConvert.DeserializeObject<T>(json);
			settings.Initialize ();
			return settings;
		}
		public static T Deserialize<T>(JObject json) where T : SettingsBase{
			var settings = json.ToObject<T>();
			settings.Initialize ();
			return settings;
		}

		/// <summary>
		/// A type that is not a SettingsBase makes the cast throw InvalidCastException.
		/// </summary>
		public static object Deserialize(JObject json, Type type){
			var settings = json.ToObject (type);
			((SettingsBase)settings).Initialize ();
			return settings;
		}

		public static object Deserialize(string json, Type type){
			var settings = JsonConvert.DeserializeObject (json, type);
			((SettingsBase)settings).Initialize ();
			return settings;
		}



		/// <summary>
		/// Overwrites members of an existing object in place and, unlike Deserialize, does not call
		/// Initialize.
		/// </summary>
		public static void DeserializeInto(string json, object intoObject){
			JsonConvert.PopulateObject (json, intoObject);
		}

	}
}
