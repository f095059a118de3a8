/*
 * Represents one node of a settings-driven UI tree: each control binds to a MetaSetting found from
 * its SettingPath, reads and writes values through it (or through the UI control when unbound),
 * and supports recursive search, validation and layout offsets. Init resolves the Setting,
 * registers any dependency in the tree's DependencyMap, expands list settings into one child per
 * element by copying the first child, then recurses into the children. CreateControl builds the
 * UI, syncs it and sets ControlCreated, after which GetValue may fall back to the control's own
 * value. Move keeps a parent setting's children in the same order as its controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MetaUI {
  public partial class MetaControl : GenericTrait<MetaUITree, MetaControl> {
    [DefaultValue(null)]
    [XmlAttribute("Reference")]
    public string Reference;

    /// <summary>
    /// Offset collected for the children of group and navigation-item controls; only raised by
    /// SetChildYOffset and zeroed by ResetOffsets.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [XmlIgnore]
    public double ChildYOffset;

    /// <summary>
    /// Set at the end of CreateControl; GetValue and the tree's Merge check it before touching the
    /// UI control.
    /// </summary>
    public bool ControlCreated;

    [XmlIgnore]
    [JsonIgnore]
    private bool _enabled = true;

    [XmlIgnore]
    [Newtonsoft.Json.JsonIgnore]
    private bool _visible = true;

    public MetaControl() {
    }

    #region Properties

    /// <summary>
    /// Exposes the base collection as List&lt;MetaControl&gt; under the XML element name
    /// MetaControl; the getter yields null when the base collection is not a
    /// List&lt;MetaControl&gt;.
    /// </summary>
    [XmlElement("MetaControl")]
    public new List<MetaControl> Children {
      get { return base.Children as List<MetaControl>; }
      set { base.Children = value; }
    }

    #endregion

    #region Init

    /// <summary>
    /// The flag is set last, so GetValue stays off the UI control until setup and the first Sync
    /// are done.
    /// </summary>
    public void CreateControl() {
      SetupControl();
      Sync();
      ControlCreated = true;
    }

    #endregion

    #region Value

    /// <summary>
    /// Prefers the bound setting; without one it casts the UI control's value to T, and before the
    /// control exists it returns default(T).
    /// </summary>
    public T GetValue<T>() {
      if (Setting != null) {
        return Setting.GetValue<T>();
      }

      if (ControlCreated) {
        return (T)GetControlValue();
      }

      return default (T);
    }

    public string GetValueDisplayText() {
      if (Setting == null) {
        return String.Empty;
      }
      return Setting.GetDisplayText(Format);
    }


    /// <summary>
    /// Converts control input into MetaSetting value
    /// </summary>
    public virtual void SetSettingValue() {
      SetValue(GetControlValue());
    }

    /// <summary>
    /// Without a setting the value goes to the control as text, so a null newValue throws here.
    /// With a setting, strings are parsed using this control's Format and other values are stored
    /// as given.
    /// </summary>
    public void SetValue(object newValue) {
      if (Setting == null) {
        SetControlValue(newValue.ToString());
        return;
      }

      if (newValue is string) {
        Setting.SetValueFromStringWithFormat((string)newValue, Format);
      } else {
        Setting.SetValue(newValue);
      }
    }

    /// <summary>
    /// Sets value for user interface control
    /// </summary>
    public virtual void SetControlValue(object newValue) {
    }

    #endregion

    #region UI Display

    public virtual void Sync() {
    }

    [XmlIgnore, JsonIgnore]
    public object Value {
      get {
        if (Setting == null) {
          return GetControlValue();
        }
        return Setting.GetValue();
      }
      set {
        if (Setting != null) {
          Setting.SetValue(value);
        } else {
          SetControlValue(value);
        }
      }
    }

    [XmlIgnore, JsonIgnore]
    public bool Enabled {
      get { return _enabled; }
      set {
        _enabled = value;
        Sync();
      }
    }

    [Newtonsoft.Json.JsonIgnore, XmlIgnore]
    public bool Visible {
      get { return _visible; }
      set {
        _visible = value;
        Sync();
      }
    }

    /// <summary>
    /// Looks up each name through this control's indexer and skips names that do not resolve.
    /// </summary>
    public void SetChildrenEnabled(bool enabled, string[] children) {
      foreach (string c in children) {
        var meta = this[c];
        if (meta != null) {
          meta.Enabled = enabled;
          meta.Sync();
        }
      }
    }

    #endregion

    #region Setting

    /// <summary>
    /// Depth-first, pre-order search for the control bound to the given setting object; returns the
    /// first match or null.
    /// </summary>
    public MetaControl GetControlBySetting(MetaSetting setting) {
      if (Setting == setting) {
        return this;
      }

      if (Children != null) {
        foreach (var child in Children) {
          MetaControl meta = child.GetControlBySetting(setting);
          if (meta != null) {
            return meta;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Walks from this control, itself included, up through its parents and returns the nearest one
    /// whose SettingPath equals path.
    /// </summary>
    public MetaControl GetAncestorBySetting(string path) {
      for (var meta = this; meta != null; meta = meta.Parent) {
        if (meta.SettingPath == path) {
          return meta;
        }
      }
      return null;
    }

    public MetaControl GetControlBySetting(string path) {
      return GetBySetting(path);
    }

    public MetaControl GetControlByName(string name) {
      return GetByName(name);
    }

    /// <summary>
    /// Same pre-order search as the setting overload, matching on control type.
    /// </summary>
    public MetaControl GetControlByType(ControlType type) {
      if (Type == type) {
        return this;
      }
      if (Children != null) {
        foreach (var child in Children) {
          MetaControl meta = child.GetControlByType(type);
          if (meta != null) {
            return meta;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the sibling index of the closest list item at or above this control, or 0 when none
    /// is a list item.
    /// </summary>
    int GetNearestArrayIndex() {
      for (var meta = this; meta != null; meta = meta.Parent) {
        if (meta.IsArrayItem()) {
          return meta.GetArrayIndex();
        }
      }
      return 0;
    }

    /// <summary>
    /// A control is a list item when its parent is bound to a List setting; its index is then its
    /// position among the parent's children.
    /// </summary>
    public bool IsArrayItem() {
      return Parent != null && Parent.Setting != null && Parent.Setting.ValueType == MetaSettingType.List;
    }

    /// <summary>
    /// Rebuilds SettingPath one segment at a time and appends an index after each prefix the tree
    /// lists in ArrayPaths. For example, "A.B.C" with "A.B" listed becomes "A.B[2].C" when the
    /// nearest list item is third in its parent; every listed prefix receives that same nearest
    /// index.
    /// </summary>
    string QualifyWithArrayIndexes() {
      string path = string.Empty;
      string[] paths = SettingPath.Split('.');
      for (int i = 0; i < paths.Length; i++) {
        string p = paths[i];
        if (i == 0) {
          path = p;
        } else {
          path = path + "." + p;
        }

        if (Tree.ArrayPaths.Contains(path)) {
          path += "[" + GetNearestArrayIndex() + "]";
        }
      }
      return path;
    }

    int GetArrayIndex() {
      return Parent.Children.IndexOf(this);
    }

    /// <summary>
    /// Finds the Setting by walking up the ancestors and stopping at the first that yields one. For
    /// "Net.Port", an ancestor whose setting Path is "Net" becomes the base and only SettingName is
    /// looked up under it; a path without a dot is instead searched inside each ancestor's setting.
    /// </summary>
    void SetSettingObject() {
      string name = SettingPath;
      MetaSetting foundSetting = null;
      MetaControl parentSettingMeta = Parent;
      string parentSettingPath = string.Empty;

      int lastDot = SettingPath.LastIndexOf('.');
      if (lastDot >= 0) {
        parentSettingPath = SettingPath.Remove(lastDot);
      }

      while (foundSetting == null && parentSettingMeta != null) {
        var parentSetting = parentSettingMeta.Setting;
        if (parentSetting != null) {
          if (string.IsNullOrEmpty(parentSettingPath)) {
            foundSetting = parentSetting.GetSetting(SettingPath);
          }
          if (parentSettingPath == parentSetting.Path) {
            foundSetting = parentSetting;
            name = SettingName;
          }
        }
        parentSettingMeta = parentSettingMeta.Parent;
      }

      // List items get their sibling index appended, e.g. "Port" becomes "Port[1]" for the second
      // child; when no ancestor matched, the full path is qualified with array indexes instead.
      if (IsArrayItem()) {
        name += string.Format("[{0}]", GetArrayIndex());
      } else if (foundSetting == null) {
        name = QualifyWithArrayIndexes();
      }

      Setting = Tree.Settings.GetSetting(name, foundSetting);
      if (Setting == null) {
        // Init calls this whenever SettingPath is set and the tree has settings, so an unresolved
        // path aborts initialization with this exception.
        throw new MissingSettingException("Unable to find corresponding MetaSetting: " + SettingPath);
      }
    }

    #endregion

    #region Validation

    /// <summary>
    /// Returns null when no rule name is set or the tree has no rule of that name. Javascript rules
    /// pass the result and rule attributes to the named script function to fill in; all other rule
    /// types go to Validators.
    /// </summary>
    public virtual MetaValidationResult Validate() {
      if (string.IsNullOrEmpty(Validation)) {
        return null;
      }

      MetaValidationRule rule = Tree.ValidationList.GetRuleByName(Validation);
      if (rule == null) {
        return null;
      }
      var result = new MetaValidationResult();
      if (rule.Type == ValidationType.Javascript) {
        var function = rule.JAttributes.Value<string>("Function");
        result.Attributes = rule.JAttributes;
        Tree.InvokeScript(this, function, result);
      } else {
        Validators.Validate(rule, this, result);
      }
      return result;
    }

    /// <summary>
    /// Timespan settings are measured in total milliseconds so they can be compared as numbers; an
    /// unbound control yields 0.
    /// </summary>
    public double GetNumericValue() {
      double value = 0;
      if (Setting != null) {
        if (Setting.ValueType == MetaSettingType.Timespan) {
          value = Setting.GetValue<TimeSpan>().TotalMilliseconds;
        } else {
          value = Setting.GetValue<double>();
        }
      }
      return value;
    }

    /// <summary>
    /// Pre-order walk that collects only failed results; a null result from Validate counts as
    /// passing.
    /// </summary>
    public virtual void ValidateAll(ValidationResults results) {
      MetaValidationResult result = Validate();
      if (result != null && !result.IsValid) {
        results.Add(result);
      }

      if (Children != null) {
        foreach (MetaControl meta in Children) {
          meta.ValidateAll(results);
        }
      }
    }

    #endregion

    #region Layout Position

    /// <summary>
    /// Reads the offset of the nearest group or navigation-item ancestor, or 0 when there is none.
    /// </summary>
    public double GetChildYOffset() {
      for (var c = Parent; c != null; c = c.Parent) {
        if (c.Type == ControlType.ControlGroup || c.Type == ControlType.NavigationItem) {
          return c.ChildYOffset;
        }
      }
      return 0;
    }

    /// <summary>
    /// Only raises the nearest group or navigation-item ancestor's offset, so it holds the largest
    /// value reported since the last ResetOffsets; e.g. reports of 40 then 25 leave 40.
    /// </summary>
    public void SetChildYOffset(double yPos) {
      for (var c = Parent; c != null; c = c.Parent) {
        if (c.Type == ControlType.ControlGroup || c.Type == ControlType.NavigationItem) {
          if (c.ChildYOffset >= yPos) {
            return;
          }
          c.ChildYOffset = yPos;
          return;
        }
      }
    }

    #endregion

    #region Move

    public void ResetOffsets() {
      ChildYOffset = 0;
      if (Children != null) {
        foreach (var child in Children) {
          child.ResetOffsets();
        }
      }
    }

    #endregion

    #region Move

    /// <summary>
    /// Shifts this control by direction places among its siblings, e.g. -1 moves it up one; a
    /// target outside the list leaves the order unchanged. Parent must not be null.
    /// </summary>
    public void Move(int direction) {
      var parent = Parent;
      int i = parent.Children.IndexOf(this);
      i += direction;

      if (i >= 0 && i < parent.Children.Count) {
        parent.Children.Remove(this);
        parent.Children.Insert(i, this);
      }

      var setting = parent.Setting;
      // When the parent's setting has exactly one child per control, its children are rebuilt in
      // the controls' new order; with differing counts they are left as they were.
      if (setting != null && setting.Children.Count == parent.Children.Count) {
        setting.Children.Clear();
        foreach (var child in parent.Children) {
          setting.Children.Add(child.Setting);
        }
      }
    }

    #endregion

    #region Dependency

    /// <summary>
    /// Parses a Dependency attribute of the form Name&lt;value&gt;, e.g. "Mode&lt;2&gt;" gives
    /// setting "Mode" and target "2". The name must be non-empty and a '&gt;' must follow the
    /// '&lt;'; text after the '&gt;' is ignored. The new DependencySetting is registered under its
    /// setting in the tree's DependencyMap so changes can reach it, and is also kept on this
    /// control.
    /// </summary>
    public DependencySetting GetDependencySetting() {
      DependencySetting ds = null;
      string dep = this.GetAttribute<string>("Dependency");
      if (!string.IsNullOrEmpty(dep)) {
        int lb = dep.IndexOf("<");
        int rb = dep.IndexOf(">");
        if (lb > 0 && rb > lb) {
          int chars = (rb - lb) - 1;
          string settingName = dep.Substring(0, lb);
          var setting = Tree.Settings.GetSetting(settingName, null);
          if (setting != null) {
            ds = new DependencySetting(setting, this, dep.Substring(lb + 1, chars));
            DependencyList dl = null;
            if (!Tree.DependencyMap.TryGetValue(setting, out dl)) {
              dl = new DependencyList();
              Tree.DependencyMap.Add(setting, dl);
            }
            dl.Add(ds);
            _dependencySetting = ds;
          }
        }
      }
      return ds;
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Dependency and Setting are resolved before the list expansion, which needs Setting, and
    /// children are initialized last so their own resolution can rely on their ancestors' settings.
    /// </summary>
    public override void Init(MetaUITree tree) {
      base.Init(tree);

      if (Tree.Settings != null) {
        GetDependencySetting();
        if (!string.IsNullOrEmpty(SettingPath)) {
          SetSettingObject();
        }
      }

      if (Setting != null && Setting.ValueType == MetaSettingType.List) {
        // The first child is the template for list elements: copies are added until there is one
        // control per setting child, each is bound to its setting child, and surplus controls are
        // removed from the end. One template and three entries yield three children; an empty list
        // removes every child while ChildBlueprint keeps the template.
        ChildBlueprint = Children.FirstOrDefault();
        if (ChildBlueprint != null) {
          for (int i = 0; i < Setting.Children.Count; i++) {
            if (i >= Children.Count) {
              AddChild(ChildBlueprint.Copy());
            }
            Children[i].Setting = Setting.Children[i];
          }
          while (Children.Count > Setting.Children.Count) {
            Children.RemoveAt(Children.Count - 1);
          }
        }
      }

      if (Children != null) {
        foreach (var child in Children) {
          child.Init(tree);
        }
      }
    }

    /// <summary>
    /// Creates the new control through the static CreateControl handler, passing this control's
    /// Type, and then copies the definition into it.
    /// </summary>
    public MetaControl Copy() {
      var newMeta = MetaUITree.CreateControl(Type);
      newMeta.CopyFrom(this);
      return newMeta;
    }

    /// <summary>
    /// Copies the definition only, not runtime state such as Setting or ControlCreated. Attributes,
    /// Extras and Content are assigned directly, Scripts gets a new list holding the same items,
    /// and children are copied one by one through Copy and appended.
    /// </summary>
    public void CopyFrom(MetaControl source) {
      Name = source.Name;
      Type = source.Type;
      SettingPath = source.SettingPath;
      Label = source.Label;
      Hint = source.Hint;
      Validation = source.Validation;
      Attributes = source.Attributes;
      Extras = source.Extras;
      Content = source.Content;
      if (source.Scripts != null) {
        Scripts = new List<MetaScript>();
        Scripts.AddRange(source.Scripts);
      }

      if (source.Children != null) {
        foreach (var child in source.Children) {
          AddChild(child.Copy());
        }
      }

    }
    #endregion
  }
}
