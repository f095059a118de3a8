/*
 * Describes one node of a UI trait tree that the XML and JSON serializers read and write. Its
 * dotted setting path ties it to a node of a settings tree. Lookups search the node and its
 * descendants depth-first, by setting path or by Name. Attributes are read case-insensitively,
 * first from a runtime map and then from a JSON object, and strings converted to the requested
 * type are cached back into the map.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Xml.Serialization;

namespace MetaUI
{
    public class Trait
    {
        [XmlAttribute("Type")]
        public string Type;

        /// <summary>
        /// Dotted path of the bound setting, named "Setting" in both XML and JSON.
        /// </summary>
        [XmlAttribute("Setting")]
        [JsonProperty("Setting")]
        public string SettingPath;

        [XmlAttribute("Label")]
        [DefaultValue(null)]
        public string Label;

        /// <summary>
        /// Child traits, written as repeated Trait elements or as a "Trait" JSON array.
        /// </summary>
        [JsonProperty("Trait")]
        [XmlElement("Trait")]
        public List<Trait> Children { get; set; }

        [DefaultValue(null)]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        private ExpandoObject _extras;

        [XmlIgnore]
        public ExpandoObject Extras
        {
            get => _extras;
            set => _extras = value;
        }

        [XmlAttribute("Hint")]
        [DefaultValue(null)]
        public string Hint;

        [XmlAttribute("Validation")]
        public string Validation;

        [XmlIgnore]
        [DefaultValue(null)]
        public ExpandoObject Attributes;

        public string Content { get; set; }

        /// <summary>
        /// Cache for SettingName, filled on first read.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        private string _settingName;

        /// <summary>
        /// Excluded from XML and JSON; AddChild sets it.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public Trait Parent;

        [JsonIgnore]
        [XmlIgnore]
        public TraitTree Tree;

        /// <summary>
        /// Keyed by upper-cased name. It holds values from SetAttribute and conversions cached by
        /// GetAttribute.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        private Dictionary<string, object> _attrMap = new Dictionary<string, object>();
        /// <summary>
        /// Consulted when the map has no entry, using the upper-cased name.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public JObject JAttributes;

        [XmlIgnore]
        [JsonIgnore]
        public MetaSetting Setting;

        /// <summary>
        /// Last segment of SettingPath: "Layout.Title" gives "Title", a path without dots is
        /// returned whole, and an empty path gives an empty string. The cache isn't cleared when
        /// SettingPath changes.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public string SettingName
        {
            get
            {
                if (_settingName == null)
                {
                    if (String.IsNullOrEmpty(SettingPath))
                    {
                        _settingName = String.Empty;
                    }
                    else
                    {
                        int dot = SettingPath.LastIndexOf('.');

                        if (dot >= 0)
                        {
                            _settingName = SettingPath.Substring(dot + 1);
                        }
                        else
                        {
                            _settingName = SettingPath;
                        }
                    }
                }
                return _settingName;
            }
        }

        /// <summary>
        /// Tries the setting path first and Name only if that fails, and throws instead of
        /// returning null.
        /// </summary>
        public Trait this[string setting]
        {
            get
            {
                Trait trait = GetBySetting(setting);
                if (trait == null) trait = GetByName(setting);
                if (trait == null)
                {
                    throw new MissingSettingException("Unable to Find corresponding trait: " + setting);
                }
                return trait;
            }
        }

        /// <summary>
        /// Depth-first search where the first match wins. A node matches on the full path, on its
        /// last segment, or on a suffix of SettingPath that starts after a '.'. For example, "A.Box.Width"
        /// is matched by "Width" and "Box.Width", not by "dth".
        /// </summary>
        public Trait GetBySetting(string path)
        {
            if (SettingPath != null && ((SettingPath == path) || (SettingName == path) || SettingPath.EndsWith("." + path)))
            {
                return this;
            }
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    Trait trait = child.GetBySetting(path);
                    if (trait != null)
                    {
                        return trait;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search where the first match wins; a null name matches the first node whose
        /// Name is null.
        /// </summary>
        public Trait GetByName(string name)
        {
            if (Name == name)
            {
                return this;
            }

            if (Children != null)
            {
                foreach (var child in Children)
                {
                    Trait trait = child.GetByName(name);
                    if (trait != null)
                    {
                        return trait;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adding the same instance twice keeps one entry, but Parent is set on every call.
        /// </summary>
        public void AddChild(Trait child)
        {
            if (Children == null)
            {
                Children = new List<Trait>();
            }
            if (!Children.Contains(child))
            {
                Children.Add(child);
            }
            child.Parent = this;
        }

        /// <summary>
        /// Name "title" with Label "Title" gives " &lt;title&gt;: 'Title'", with a leading space.
        /// Both empty gives an empty string.
        /// </summary>
        public virtual string GetDisplayName()
        {
            string displayName = "";
            if (!String.IsNullOrEmpty(Name))
            {
                displayName += " <" + Name + ">";
            }
            if (!String.IsNullOrEmpty(Label))
            {
                displayName += ": '" + Label + "'";
            }
            return displayName;
        }

        public string DisplayName
        {
            get
            {
                return GetDisplayName();
            }
        }

        /// <summary>
        /// Names are upper-cased, so "width" and "Width" share an entry.
        /// </summary>
        public virtual void SetAttribute(string name, object value)
        {
            _attrMap[name.ToUpper()] = value;
        }

        public virtual object GetAttribute(string name)
        {
            return GetAttribute<object>(name);
        }

        /// <summary>
        /// Reads the map, then JAttributes. When T asks for float, int, bool, DateTime or TimeSpan,
        /// a string is parsed and the result replaces it in the map. After SetAttribute("width",
        /// "12"), GetAttribute&lt;int&gt;("Width") stores int 12. If parsing fails, or T is another
        /// type, the final cast throws InvalidCastException.
        /// </summary>
        public T GetAttribute<T>(string name)
        {
            name = name.ToUpper();
            object value = null;
            if (!_attrMap.TryGetValue(name, out value))
            {
                if (JAttributes != null)
                {
                    // JObject keys are case-sensitive, so only upper-case keys in JAttributes are
                    // found.
                    value = JAttributes.Value<T>(name);
                }
            }
            if (value == null)
            {
                return default(T);
            }
            if (value.GetType() != typeof(T))
            {
                Type type = typeof(T);
                if (value is string)
                {
                    if (type == typeof(float))
                    {
                        float result;
                        if (Single.TryParse(value.ToString(), out result))
                        {
                            value = result;
                            SetAttribute(name, result);
                        }
                    }
                    else if (type == typeof(int))
                    {
                        int result;
                        if (Int32.TryParse(value.ToString(), out result))
                        {
                            value = (int)result;
                            SetAttribute(name, result);
                        }
                    }
                    else if (type == typeof(bool))
                    {
                        bool result;
                        if (Boolean.TryParse(value.ToString(), out result))
                        {
                            value = (bool)result;
                            SetAttribute(name, result);
                        }
                    }
                    else if (type == typeof(DateTime))
                    {
                        DateTime result;
                        if (DateTime.TryParse(value.ToString(), out result))
                        {
                            value = (DateTime)result;
                            SetAttribute(name, result);
                        }
                    }
                    else if (type == typeof(TimeSpan))
                    {
                        TimeSpan result;
                        if (TimeSpan.TryParse(value.ToString(), out result))
                        {
                            value = (TimeSpan)result;
                            SetAttribute(name, result);
                        }
                    }
                }
            }
            return (T)value;
        }
    }
}
