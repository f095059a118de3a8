/*
 * Base for settings classes whose public properties marked SerializableSetting are converted to
 * and from a name-to-string dictionary by reflection. The constructor applies each attribute's
 * default value. Serialize writes only the properties whose string form differs from that of a
 * freshly created instance. DeserializeInto parses the strings back, falls back to the default for
 * any value that fails, and returns the failures. Serialize, Clone and the deserializers create
 * instances with Activator, so each subclass needs a public parameterless constructor.
 */
namespace Seldevel.Common {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using IxdaRex;
    
    public abstract class SerializableSettings {
        private const string dateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        
        /// <summary>
        /// Runs in the base constructor, so attribute defaults are set before the subclass
        /// constructor body, which can still change them. A property whose attribute has no default
        /// value keeps its own value.
        /// </summary>
        public SerializableSettings(string settingsGroupName) {
            this.GroupName = settingsGroupName;
            foreach (PropertyInfo prop in this.GetType().GetProperties().Where((prop) => Attribute.IsDefined(prop, typeof(SerializableSetting)))) {
                string defaultValue = prop.GetCustomAttribute<SerializableSetting>().DefaultValue;
                if (defaultValue != null) {
                    object propVal = settingStringToObject(defaultValue, prop.PropertyType);
                    prop.SetValue(this, propVal);
                }
            }
        }
        
        /// <summary>
        /// The table is keyed by exact runtime type. Types not listed, such as string, bool and
        /// enums, are written with ToString, which their readers accept: a bool gives True or False
        /// and an enum gives its name.
        /// </summary>
        private static Dictionary<Type, Func<object, string>> settingSerializers = new Dictionary<Type, Func<object, string>>() {
            {
                typeof(int), ((i) => {
                    int castVal = ((int)i);
                    return castVal.ToString(CultureInfo.InvariantCulture);
                })},
            {
                typeof(long), ((i) => {
                    long castVal = ((long)i);
                    return castVal.ToString(CultureInfo.InvariantCulture);
                })},
            {
                typeof(float), ((i) => {
                    float castVal = ((float)i);
                    return castVal.ToString(CultureInfo.InvariantCulture);
                })},
            {
                typeof(double), ((i) => {
                    double castVal = ((double)i);
                    return castVal.ToString(CultureInfo.InvariantCulture);
                })},
            {
                typeof(byte), ((i) => {
                    byte castVal = ((byte)i);
                    return castVal.ToString(CultureInfo.InvariantCulture);
                })},
            {
                typeof(TimeSpan), ((i) => {
                    TimeSpan castVal = ((TimeSpan)i);
                    // The G format always includes days and seven fractional digits, so 90 seconds
                    // is written 0:00:01:30.0000000, which matches the ParseExact used by the
                    // reader.
                    return castVal.ToString("G", CultureInfo.InvariantCulture);
                })},
            {
                typeof(DateTime), ((i) => {
                    DateTime castVal = ((DateTime)i);
                    // Values are stored in UTC with millisecond precision. ToUniversalTime treats
                    // a value of unspecified kind as local, and ticks finer than a millisecond are
                    // dropped.
                    castVal = castVal.ToUniversalTime();
                    return castVal.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                })},
            {
                typeof(List<string>), ((i) => {
                    IEnumerable<string> items = ((List<string>)i);
                    return string.Join(",", items);
                })}};
        
        private static Dictionary<Type, Func<string, object>> settingDeserializers = new Dictionary<Type, Func<string, object>>() {
            {
                typeof(string), ((i) => {
                    return ((string)i);
                })},
            {
                typeof(int), ((i) => {
                    return int.Parse(i, CultureInfo.InvariantCulture);
                })},
            {
                typeof(long), ((i) => {
                    return long.Parse(i, CultureInfo.InvariantCulture);
                })},
            {
                typeof(float), ((i) => {
                    return float.Parse(i, CultureInfo.InvariantCulture);
                })},
            {
                typeof(double), ((i) => {
                    return double.Parse(i, CultureInfo.InvariantCulture);
                })},
            {
                typeof(byte), ((i) => {
                    return byte.Parse(i, CultureInfo.InvariantCulture);
                })},
            {
                typeof(bool), ((i) => {
                    return bool.Parse(i);
                })},
            {
                typeof(TimeSpan), ((i) => {
                    return TimeSpan.ParseExact(i, "G", CultureInfo.InvariantCulture);
                })},
            {
                typeof(DateTime), ((i) => {
                    // The parsed text is marked as UTC to match the conversion done when writing.
                    return DateTime.SpecifyKind(DateTime.ParseExact(i, "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), DateTimeKind.Utc);
                })},
            {
                typeof(List<string>), ((i) => {
                    // Splitting on commas mirrors the comma join used when writing.
                    return ((List<string>)(new List<string>(i.Split(',')))); })}};
        
        /// <summary>
        /// A null value is written as an empty string.
        /// </summary>
        private static string settingObjectToString(object obj) {
            if ((obj == null)) {
                return "";
            }
            Type objType = obj.GetType();
            if (SerializableSettings.settingSerializers.ContainsKey(objType)) {
                return SerializableSettings.settingSerializers[objType](obj);
            }
            else {
                return obj.ToString();
            }
        }
        
        /// <summary>
        /// Enums are checked first because they have no table entry. Any other unlisted type needs
        /// a public constructor taking a single string, otherwise Activator throws.
        /// </summary>
        private static object settingStringToObject(string settingString, System.Type type) {
            if (type.GetTypeInfo().IsEnum) {
                return Enum.Parse(type, settingString);
            }
            else if (SerializableSettings.settingDeserializers.ContainsKey(type)) {
                return SerializableSettings.settingDeserializers[type](settingString);
            }
            else {
                return Activator.CreateInstance(type, settingString);
            }
        }
        
        public static T GetDefault<T>() {
            return ((T)(Activator.CreateInstance(typeof(T))));
        }

        public string GroupName { get; private set; }
        /// <summary>
        /// T must be exactly this instance's runtime type. The copy starts from a fresh instance's
        /// defaults and then receives each marked property's current value.
        /// </summary>
        public T Clone<T>() {
            Type thisType = this.GetType();
            Type cloneType = typeof(T);
            if (cloneType != thisType) {
                throw new Exception("Cloning to type not equal to this type is not implemented.");
            }
            T clonedSettings = Activator.CreateInstance<T>();
            foreach (PropertyInfo prop in thisType.GetProperties().Where((prop) => Attribute.IsDefined(prop, typeof(SerializableSetting)))) {
                prop.SetValue(clonedSettings, prop.GetValue(this));
            }
            return clonedSettings;
        }
        public Dictionary<string, string> Serialize() {
            Type instType = this.GetType();
            // The fresh instance supplies the baseline: a property is written only when its string
            // differs, so an int still at its default of 5 is omitted and the result holds only
            // changed settings.
            object defaultInstance = Activator.CreateInstance(instType);
            PropertyInfo[] allProps = instType.GetProperties();
            IEnumerable<PropertyInfo> settingProps = allProps.Where((prop) => Attribute.IsDefined(prop, typeof(SerializableSetting)));
            Dictionary<string, string> serialized = new Dictionary<string, string>();
            foreach (PropertyInfo prop in settingProps) {
                string propName = prop.Name;
                string propVal = settingObjectToString(prop.GetValue(this));
                string defaultVal = settingObjectToString(prop.GetValue(defaultInstance));
                if ((propVal != defaultVal)) {
                    serialized.Add(propName, propVal);
                }
            }
            return serialized;
        }
        
        /// <summary>
        /// Only properties whose names appear in dict are touched; the rest keep their current
        /// values. The instance must derive from SerializableSettings, because it is cast for the
        /// group name and for the return value.
        /// </summary>
        public static SerializableSettings DeserializeInto(object instance, Dictionary<string, string> dict, out ComponentOptions[] parsingExceptions) {
            Type instType = instance.GetType();
            PropertyInfo[] allProps = instType.GetProperties();
            IEnumerable<PropertyInfo> settingProps = allProps.Where((prop) => Attribute.IsDefined(prop, typeof(SerializableSetting)));
            List<ComponentOptions> exceptions = new List<ComponentOptions>();
            object defaultInstance = Activator.CreateInstance(instType);
            foreach (PropertyInfo prop in settingProps) {
                if (dict.ContainsKey(prop.Name)) {
                    try {
                        object propVal = settingStringToObject(dict[prop.Name], prop.PropertyType);
                        prop.SetValue(instance, propVal);
                    }
                    catch (Exception e) {
                        exceptions.Add(new ComponentOptions(e, ((SerializableSettings)instance).GroupName, prop.Name, dict[prop.Name]));
                        object propVal = settingStringToObject(settingObjectToString(prop.GetValue(defaultInstance)), prop.PropertyType);
                        prop.SetValue(instance, propVal);
                    }
                }
            }
            parsingExceptions = exceptions.ToArray();
            return ((SerializableSettings)(instance));
        }
        
        /// <summary>
        /// Starts from a new T, so properties missing from dict end up with T's defaults.
        /// </summary>
        public static T Deserialize<T>(Dictionary<string, string> dict, out ComponentOptions[] parsingExceptions) {
            T instance = Activator.CreateInstance<T>();
            return ((T)(object)(SerializableSettings.DeserializeInto(instance, dict, out parsingExceptions)));
        }
    }
}
