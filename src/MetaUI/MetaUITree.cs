/*
 * Holds the root MetaControl of a UI tree and a map from each MetaSetting to the dependencies
 * watching it, so a setting change reaches the controls registered by GetDependencySetting. It
 * also grafts other trees into this one, initializing the grafted controls and building their UI
 * only where the parent's UI already exists, and runs tree-wide validation, search and
 * OnLoadComplete scripts.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace MetaUI {
  public class MetaUITree : GenericTraitTree<MetaUITree, MetaControl> {

    /// <summary>
    /// Filled by MetaControl.GetDependencySetting during Init and keyed by the setting objects
    /// themselves.
    /// </summary>
    [XmlIgnore]
    public Dictionary<MetaSetting, DependencyList> DependencyMap = new Dictionary<MetaSetting, DependencyList>();

    public MetaUITree() {
    }

    #region Create Control Methods

    /// <summary>
    /// Factory used by MetaControl.Copy, including list expansion in Init; being static, it must be
    /// assigned before any control is copied.
    /// </summary>
    public static CreateControlHandler CreateControl;

    public static CreateTreeHandler CreateTree;

    #endregion Create Control Methods

    #region Static Methods

    static MetaUITree() {
    }

    #endregion

    #region Events

    public event NavigationChangedHandler NavigationChangedEvent;

    #endregion

    #region Root

    [XmlIgnore]
    public new MetaControl Root {
      get { return base.Root as MetaControl; }
      set { base.Root = value; }
    }

    #endregion

    #region Search
    /// <summary>
    /// Resolves the name through Settings and searches by setting object; only when the name is not
    /// found there, or there are no settings, does it fall back to matching SettingPath text. A
    /// found setting with no bound control returns null without that fallback.
    /// </summary>
    public MetaControl GetMetaControlBySetting(string settingName) {
      MetaControl meta = null;
      if (Settings != null) {
        var setting = Settings.GetSetting(settingName, null);
        if (setting != null) {
          return Root.GetControlBySetting(setting);
        }
      }

      if (meta == null) {
        meta = Root.GetControlBySetting(settingName);
      }

      return meta;
    }
    #endregion Search

    #region Setting
    /// <summary>
    /// After the base handling, forwards the change to the dependencies watching this setting,
    /// which re-evaluate and notify their controls only when their result flips.
    /// </summary>
    protected override void OnSettingChanged(MetaSetting setting) {
      base.OnSettingChanged(setting);

      DependencyList dl = null;
      if (DependencyMap.TryGetValue(setting, out dl)) {
        dl.SettingChanged();
      }  
      return;
    }
    #endregion

    #region Move

    public void ResetOffset() {
      Root.ResetOffsets();
    }

    ///<summary>
    ///Merges a given tree into another as a child of the specified control.
    ///</summary>
    ///<param name="other">Tree to merge into this one.</param>
    ///<param name="newParent">MetaControl to attach the other MetaControl to.</param>
    ///<param name="includeNewRoot">Whether the new incoming Root tree should be included in UI.
    ///If true, it will be attached to the control supplied in newParent.
    ///If false, only the new Root's children will be attached to the specified control.</param>
    public void Merge(MetaUITree other, MetaControl newParent, bool includeNewRoot) {
      // Incoming controls are initialized against this tree so settings and dependencies resolve
      // here, and their UI is built only if newParent already has its own.
      base.Merge(other, newParent, includeNewRoot);

      if (includeNewRoot) {
        var meta = other.Root;
        newParent.AddChild(meta);
        meta.Init(this);
        if (newParent.ControlCreated) {
          meta.CreateControl();
        }
      } else if (other.Root.Children != null) {
        foreach (var meta in other.Root.Children) {
          newParent.AddChild(meta);
          meta.Init(this);
          if (newParent.ControlCreated) {
            meta.CreateControl();
          }
        }
      }
    }

    #endregion

    #region Validation

    /// <summary>
    /// Collects failures only, so an empty result means every control passed.
    /// </summary>
    public ValidationResults Validate() {
      var results = new ValidationResults();
      Root.ValidateAll(results);
      return results;
    }

    public MetaControl[] GetMetas(string[] names) {
      var list = new List<MetaControl>();
      for (int i = 0; i < names.Length; i++) {
        var meta = GetMeta(Root, names[i]);
        if (meta != null) {
          list.Add(meta);
        }
      }
      return list.ToArray();
    }

    public MetaControl GetBySettingPath(string path, MetaControl relativeTo) {
      return base.GetBySettingPath(path, relativeTo) as MetaControl;
    }

    #endregion

    #region Serialize


    public string Serialize() {
      return SerializerHelper.XmlSerializeToString(this);
    }

    #endregion

    #region Navigation

    public void OnNavigationChanged(MetaControl meta) {
      SetCurrent(meta);
      if (NavigationChangedEvent != null) {
        NavigationChangedEvent(meta);
      }
    }

    /// <summary>
    /// Runs each control's load script before its children's, depth-first.
    /// </summary>
    public virtual void OnLoadComplete(MetaControl control) {
      InvokeScript(control, ScriptType.OnLoadComplete);
      if (control.Children != null) {
        foreach (var child in control.Children) {
          OnLoadComplete(child);
        }
      }
    }

    public virtual void OnLoadComplete() {
      OnLoadComplete(Root);
    }

    #endregion
  }
}
