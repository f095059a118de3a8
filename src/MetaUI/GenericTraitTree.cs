using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MetaUI
{
  /// <summary>
  /// Generic tree that supports trait types, uses Curiously Recurring Evil template pattern to allow strong typing
  /// For compatibility - should not have any application specific logic on this class, should be pushed down to the app.
  /// Should nto have abstract methods, instead should deal with the NotSupportedException to allow for easy refactoring.
  /// </summary>
  public class GenericTraitTree<TreeType, MemberType>
                                where TreeType : GenericTraitTree<TreeType, MemberType>, new()
                                where MemberType : GenericTrait<TreeType, MemberType>, new()
  {
    [XmlElement("References")]
    public List<string> References = new List<string>();

    [XmlIgnore]
    public MetaSettings Settings;

    // Root Node of the meta definitions
    public MemberType Root { get; set; }

    // Include an external file as a part of the definintion
    public string Reference { get; set; }

    // JS script support
    [XmlIgnore]
    public List<string> ArrayPaths = new List<string>();
    public List<string> Javascripts = new List<string>();

    // Named tree 
    [XmlIgnore]
    public string Name { get; set; }

    // Currently loaded trait node, so that scripts can have a reference to it
    [XmlIgnore]
    public Trait Current { get; set; }

    // File that contains the JS
    public string JSFile { get; set; }

    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Merge the settings of another tree into the closest setting of the new parent
    /// </summary>
    /// <param name="other">Tree whose settings are merged in</param>
    /// <param name="newParent">Trait whose closest setting receives the settings, defaults to the root</param>
    /// <param name="includeNewRoot">Not used</param>
    public void Merge(TreeType other, MemberType newParent, bool includeNewRoot)
    {
      // A null parent defaults to Root.
      if (newParent == null)
      {
        newParent = Root;
      }

      // Automatically update the settings to match incoming settings update
      MetaSetting mySetting = newParent.GetClosestSetting();

      // Does nothing unless newParent or an ancestor has a Setting and the other tree has
      // Settings. Traits are never moved here.
      if (mySetting != null && other.Settings != null)
      {
        MetaSetting setting = other.Settings.Root;
        mySetting.ComplexType = setting.ComplexType;

        // Replaces rather than appends: existing child settings are cleared before the other
        // tree's root children are added.
        if (mySetting.Children != null)
          mySetting.Children.Clear();

        foreach (MetaSetting child in setting.Children)
        {
          mySetting.AddChild(child);
        }
      }
    }

    /// <summary>
    /// Merge the traits only of another tree into this one, assumes they are two distinct trees
    /// </summary>
    public void MergeTraits(TreeType other, MemberType newParent, bool includeNewRoot)
    {
      if (newParent == null)
        newParent = Root;

      // other.Root.Children must be non-null. The moved children stay listed under other.Root, but
      // their Parent now points to newParent, and their Tree is not reassigned.
      foreach (MemberType child in other.Root.Children)
      {
        newParent.AddChild(child);
      }
    }

    /// <summary>
    /// Initializes the tree with new settings
    /// </summary>
    public void InitSettings(MetaSettings settings)
    {
      Settings = settings;
      if (Settings != null)
      {
        // Settings are initialized before subscribing. Calling this twice with the same settings
        // subscribes twice, so OnSettingChanged runs twice per change.
        Settings.Init();
        Settings.SettingChangedEvent += new SettingChangedHandler(OnSettingChanged);
      }

      // Root must be set, even when settings are null.
      Root.Init((TreeType)this);

    }

    /// <summary>
    /// Callback when a setting is changed
    /// </summary>
    protected virtual void OnSettingChanged(MetaSetting setting)
    {
    }

    public void SetCurrent(Trait meta)
    {
      Current = meta;
      SetJavascriptValue("meta", meta);
    }

    public virtual void InvokeScript(Trait meta, ScriptType type)
    {
      // Throws InvalidOperationException if the trait has two scripts of the same type.
      var s = meta.Scripts != null ? meta.Scripts.SingleOrDefault(m => m.Type == type) : null;
      if (s != null)
      {
        // The current trait is exposed to the script as "meta" before the call. The base versions
        // throw NotSupportedException, so subclasses must override both methods.
        SetCurrent(meta);
        InvokeScript(meta, s.Function);
      }
    }

    public virtual void InvokeScript(Trait meta, string function, object arg = null)
    {
      throw new NotSupportedException();
    }

    public virtual MetaValidationResult InvokeValidationScript(Trait meta, MetaValidationRule rule)
    {
      throw new NotSupportedException();
    }

    public virtual void SetJavascriptValue(string name, object value)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Executes script in the current execution context
    /// </summary>
    public virtual void ExecuteScript(string script)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Given a path and an optional relative context, find the corresponding trait
    /// </summary>
    public MemberType GetBySettingPath(string path, MemberType relativeTo)
    {
      // With Settings, the path is first resolved to the full setting path. An unresolved path
      // yields null.
      if (Settings != null)
      {
        // Use the naming scope to fully qualify the setting
        MetaSetting setting = Settings.GetSetting(path, null);

        // If no explicit meta relative, default i tto tree root
        if (setting != null)
        {
          return (relativeTo != null ? relativeTo : Root).GetBySetting(setting.Path);
        }
      }
      else
      {
        // Without Settings, each dot-separated part is searched under the previous match. A
        // missing part keeps the last match as the base: for "A.B.C" with no B, C is searched
        // under A's match. Only the last part's result is returned.
        string[] parts = path.Split(new char[] { '.' });
        MemberType foundMeta = null;

        // If no explicit meta relative, default i tto tree root
        MemberType meta = relativeTo != null ? relativeTo : Root;
        for (int idx = 0; idx < parts.Length; idx++)
        {
          string part = parts[idx];
          foundMeta = meta.GetBySetting(part);

          // Last part, reached settings - if not there, it doesn't exist
          if (idx == (parts.Length - 1))
          {
            return foundMeta;
          }

          // Hone in on setting
          if (foundMeta != null)
          {
            meta = foundMeta;
          }
        }
      }

      // Reached only when Settings cannot resolve the path. Split always yields at least one part,
      // so the loop always returns.
      return null;
    }

    /// <summary>
    /// Search helper
    /// </summary>
    public MemberType GetMeta(MemberType parent, string name)
    {
      // Same depth-first name search as GetByName, but from an explicit start node.
      if (parent.Name == name)
        return parent;

      if(parent.Children != null)
      {
        for (int i = 0; i < parent.Children.Count; i++)
        {
          var child = GetMeta(parent.Children[i], name);
          if (child != null)
            return child;
        }
      }

      return null;
    }
    
    public string Serialize()
    {
      // JsonIgnore members, such as a trait's Parent and Tree back-references, are left out.
      return JsonConvert.SerializeObject(this);
    }
  }
}
