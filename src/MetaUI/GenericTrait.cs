using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.Xml.Serialization;
using System.Linq;

namespace MetaUI
{
  /**
   * Generic type base implementation of a trait. Used to 
   * describe a node in a tree such as the MetaUI Trait Tree.  
  */
  public class GenericTrait<TreeType, MemberType> where TreeType : GenericTraitTree<TreeType, MemberType>, new()
                                                  where MemberType : GenericTrait<TreeType, MemberType>, new()
  {
    // XML Serialization Data members
    ///////////////////////////////////////

    // type of the trait
    [XmlAttribute("Type")]
    public string Type;

    // name of the setting this trait reflects, this will be fully qualified if in a complex context
    [XmlAttribute("Setting")]
    [JsonProperty(PropertyName = "Setting")]
    public string SettingPath;

    // display label for the trait
    [DefaultValue((string)null)]
    [XmlAttribute("Label")]
    public string Label;

    // arbitrary meta data that is not part of the well known list
    [XmlIgnore]
    public ExpandoObject Extras
    {
      get => _extras;
      set => _extras = value;
    }
    ExpandoObject _extras;

    // Explicit name for the meta - rarely needed
    [DefaultValue((string)null)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    // Help text for the meta
    [XmlAttribute("Hint")]
    [DefaultValue((string)null)]
    public string Hint;

    // Arbitrary scripts related to this meta
    public List<MetaScript> Scripts { get; set; }

    // Statements to execute at render time
    public string Content { get; set; }

    // specify a new validation to occur when setting the value
    [XmlAttribute("Validation")]
    public string Validation;

    [DefaultValue((string)null)]
    [XmlIgnore]
    public ExpandoObject Attributes;

    //--------------------END OF FORMAL XML DEFINITION ------------------------

    // Not XML values, added for internal use only
    /////////////////////////////////////////////

    // Cached setting name
    [JsonIgnore]
    [XmlIgnore]
    string _settingName;

    // Parent trait of this one
    [XmlIgnore]
    [JsonIgnore]
    public MemberType Parent;

    // Trait that defines the child of this one, when clear children is called - a clone of the value will be created base don the child of the child blueprint
    [JsonIgnore]
    [XmlIgnore]
    public MemberType ChildBlueprint;

    // Displayformatting
    [JsonIgnore]
    [XmlIgnore]
    public DisplayFormat Format;

    // Tree of this trait
    [JsonIgnore]
    [XmlIgnore]
    public TreeType Tree;

    // Empty object to use for lookup
    [XmlIgnore]
    [JsonIgnore]
    public object Tag;

    // Parsed JSON object representing the attributes
    [XmlIgnore]
    [JsonIgnore]
    public JObject JAttributes;

    // Resolved Setting for this trait
    [XmlIgnore]
    [JsonIgnore]
    public MetaSetting Setting;

    // Attributes who are not given access to consumers are maintained in a map
    [XmlIgnore]
    [JsonIgnore]
    Dictionary<string, object> _attrMap = new Dictionary<string, object>();

    internal virtual List<MemberType> Children {get;set;}
    /// <summary>
    /// XmlSerializer reads the &lt;member&gt;Specified properties and omits a member when its
    /// property is false, so empty paths, names, validations and script lists are not written.
    /// </summary>
    public bool SettingSpecified { get { return !string.IsNullOrEmpty(SettingPath); } }
    public bool NameSpecified { get { return !string.IsNullOrEmpty(Name); } }
    public bool AttributesSpecified { get { return Attributes != null; } }
    public bool ValidationSpecified { get { return !string.IsNullOrEmpty(Validation); } }
    public bool ScriptsSpecified { get { return Scripts != null && Scripts.Count > 0; } }
    public bool HasChildren { get { return Children != null && Children.Count > 0; } }

    // Derived Properties
    ///////////////////////////
    public virtual void ClearChildren()
    {
      if (Children != null)
      {
        // Detach removes the child through Parent.RemoveChild, so index 0 is always the next
        // child. This relies on every child's Parent being this trait; otherwise the list never
        // shrinks.
        while (Children.Count > 0)
        {
          Children[0].Detach();
        }
      }
    }

    /// <summary>
    ///  Gets the setting name, name is path minus everything up to the last '.' or the full if there is no '.'
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public string SettingName
    {
      get
      {
        // Computed once and cached. Later changes to SettingPath do not update it. Example:
        // "Graph.Colors.Line" gives "Line", "Interval" gives "Interval", and null or empty gives
        // "".
        if (_settingName == null)
        {
          if (string.IsNullOrEmpty(SettingPath))
          {
            _settingName = string.Empty;
          }
          else
          {
            int lastDotIndex = SettingPath.LastIndexOf('.');
            if (lastDotIndex >= 0)
            {
              _settingName = SettingPath.Substring(lastDotIndex + 1);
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
    /// Gets the max character length this trait can take, matches MaxChars attribute
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public int MaxChars { get { return GetAttribute<int>("MaxChars"); } }

    /// <summary>
    /// Gets whether this trait can repeat, matches the CanRepeat attirbute
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public bool CanRepeat { get { return GetAttribute<bool>("CanRepeat"); } }

    /// <summary>
    /// True if the value should not be set, useful for buttons etc
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public bool NotValue { get { return GetAttribute("NotValue") != null; } }

    /// <summary>
    /// Type of value from the associated setting
    /// </summary>
    public MetaSettingType ValueType { get { return Setting != null ? Setting.ValueType : MetaSettingType.None; } }

    /// <summary>
    /// Resolve the setting for this trait
    /// </summary>
    public MetaSetting GetClosestSetting()
    {
      // Walks up the parents to the first trait with a resolved Setting. Returns null if none
      // exists up to the root.
      MetaSetting setting = Setting;
      if (setting == null && Parent != null)
        setting = Parent.GetClosestSetting();

      return setting;
    }

    /// <summary>
    /// Find a matching setting
    /// </summary>
    public MetaSetting GetSetting(string setting)
    {
      // Requires Tree, which Init sets.
      return Tree.Settings.GetSetting(setting, GetClosestSetting());
    }

    /// <summary>
    /// Find child element
    /// </summary>
    public MemberType this[string setting]
    {
      get
      {
        // A setting match is tried before a name match. A miss throws rather than returning null.
        MemberType tgt = GetBySetting(setting);
        if (tgt == null)
        {
          tgt = GetByName(setting);
        }

        if (tgt == null)
        {
          throw new MissingSettingException("Unable to Find corresponding trait: " + setting);
        }

        return tgt;
      }
    }

    /// <summary>
    /// Get result by setting
    /// </summary>
    public MemberType GetBySetting(string path)
    {
      // Depth-first search, this node before its children; the first match wins.
      if (SettingPath != null)
      {
        // The suffix test is tied to a '.' boundary. "A.B.Interval" matches "Interval" and
        // "B.Interval" but not "val". A null path throws at EndsWith once any node has a SettingPath.
        if (SettingPath == path || SettingName == path || SettingPath.EndsWith("." + path))
        {
          return (MemberType)this;
        }
      }

      if (Children != null)
      {
        foreach (var child in Children)
        {
          MemberType result = child.GetBySetting(path);
          if (result != null)
          {
            return result;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Find Trait by Name
    /// </summary>
    public MemberType GetByName(string name)
    {
      // Depth-first search. A null name matches the first trait whose Name is null.
      if (Name == name)
      {
        return (MemberType)this;
      }

      if (Children != null)
      {
        foreach (var child in Children)
        {
          MemberType result = child.GetByName(name);
          if (result != null)
          {
            return result;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Sets the overrides on the trait, supports the overrideable ones
    /// </summary>
    public void SetOverrides(Dictionary<string, string> overrides)
    {
      foreach (KeyValuePair<string, string> entry in overrides)
      {
        // Keys are upper-cased because GetAttribute upper-cases its lookup name. "Label" in any
        // case sets Label instead of an attribute.
        string key = entry.Key.ToUpper();
        if (key.Equals("Label", StringComparison.OrdinalIgnoreCase))
        {
          Label = entry.Value;
        }
        else
        {
          // Values are stored as strings and converted on the first typed read.
          _attrMap[key] = entry.Value;
        }
      }
    }

    /// <summary>
    /// Initialize the format
    /// </summary>
    public virtual void Init(TreeType tree)
    {
      // This base version does not initialize the children.
      Tree = tree;

      // Only the exact, case-sensitive values "MS" and "DisplayTime" set Format. Any other value
      // leaves Format unchanged.
      var fmt = GetAttribute<string>("DisplayFormat");
      if (fmt == "MS")
      {
        Format = DisplayFormat.Milliseconds;
      }
      else if (fmt == "DisplayTime")
      {
        Format = DisplayFormat.DisplayTime;
      }
    }

    /// <summary>
    /// Insert a child at the specified index
    /// </summary>
    public void InsertChild(MemberType child, int index)
    {
      if (Children == null)
        Children = new List<MemberType>();

      // Removing first keeps the child listed once. The index applies after removal: [a,b,c] with
      // InsertChild(a,2) gives [b,c,a]. The child stays in any previous parent's list.
      Children.Remove(child);
      Children.Insert(index, child);

      child.Parent = (MemberType)this;
    }

    /// <summary>
    /// Add a child Just appends the child to the end of the list
    /// </summary>
    public void AddChild(MemberType child)
    {
      if (Children == null)
        Children = new List<MemberType>();

      // Duplicates are not added. A previous parent's list is not updated.
      if (!Children.Contains(child))
      {
        Children.Add(child);
      }

      child.Parent = (MemberType)this;
    }

    /// <summary>
    /// Detach this meta from its parent
    /// </summary>
    public virtual void Detach()
    {
      if (Parent != null)
      {
        Parent.RemoveChild((MemberType)this);
      }
    }

    /// <summary>
    /// Detach a child from its parent
    /// </summary>
    public void RemoveChild(MemberType child)
    {
      // Children must be non-null. Parent is cleared even if the child was not listed.
      Children.Remove(child);
      child.Parent = null;
    }

    public void Remove()
    {
      // Unlike Detach, this requires a non-null Parent. It also removes the resolved setting from
      // its parent setting.
      Parent.RemoveChild((MemberType)this);
      if (Setting != null)
      {
        Setting.Parent.Children.Remove(Setting);
      }
    }

    public virtual string GetDisplayName()
    { 
      // Example: Name "Ping", Label "Rate" gives " <Ping>: 'Rate'", with a leading space. With
      // neither set, the result is empty.
      string name = "";
      if (!string.IsNullOrEmpty(Name))
      {
        name += " <" + Name + ">";
      }

      if (!string.IsNullOrEmpty(Label))
      {
        name += ": '" + Label + "'";
      }

      return name;
    }

    public string DisplayName { get { return GetDisplayName(); } }

    /// <summary>
    /// Manually add attributes, that can be overwritten by the XML - should be used for native code values
    /// </summary>
    public virtual void SetAttribute(string name, object value)
    {
      // The name is stored upper-cased, matching the upper-cased lookups. Map entries take
      // precedence over JAttributes.
      _attrMap[name.ToUpper()] = value;
    }

    /// <summary>
    /// Untyped attribute fetch, IE, custom properties
    /// </summary>
    public virtual object GetAttribute(string name)
    {
      return GetAttribute<object>(name);
    }

    /// <summary>
    /// Get a typed attribute
    /// </summary>
    public T GetAttribute<T>(string name)
    {
      // The map is checked first. The JAttributes fallback uses the upper-cased name.
      name = name.ToUpper();
      object value = null;
      bool ok = _attrMap.TryGetValue(name, out value);
      if (!ok && JAttributes != null)
      {
        value = JAttributes.Value<T>(name);
      }

      // A missing or null value yields default(T): 0, false or null.
      if (value == null) return default(T);

      // Only strings are converted, and only to float, int, bool, DateTime or TimeSpan, using the
      // current culture. A successful parse is cached under the upper-cased name, so later reads
      // skip parsing. An unparseable string or other mismatch reaches the cast below, which throws
      // InvalidCastException. A boxed int read as float also throws.
      if (typeof(T) != value.GetType())
      {
        Type expectedType = typeof(T);

        if (value is string)
        {
          if (expectedType == typeof(float))
          {
            if (float.TryParse(value.ToString(), out float result))
            {
              value = result;
              SetAttribute(name, result);
            }
          }
          else if (expectedType == typeof(int))
          {
            if (int.TryParse(value.ToString(), out int result))
            {
              value = result;
              SetAttribute(name, result);
            }
          }
          else if (expectedType == typeof(bool))
          {
            if (bool.TryParse(value.ToString(), out bool result))
            {
              value = result;
              SetAttribute(name, result);
            }
          }
          else if (expectedType == typeof(DateTime))
          {
            if (DateTime.TryParse(value.ToString(), out DateTime result))
            {
              value = result;
              SetAttribute(name, result);
            }
          }
          else if (expectedType == typeof(TimeSpan))
          {
            if (TimeSpan.TryParse(value.ToString(), out TimeSpan result))
            {
              value = result;
              SetAttribute(name, result);
            }
          }
        }
      }

      return (T)value;
    }
  }
}
