using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MetaUI {
  /// <summary>
  /// The part of MetaControl that a user-interface toolkit fills in (WpfMetaUI): building the
  /// control, reading its value, focusing it and following a dependency. The defaults here have
  /// no control behind them.
  /// </summary>
  public partial class MetaControl {
    /// <summary>
    /// Set by GetDependencySetting when the control's "Dependency" attribute names a setting.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    protected DependencySetting _dependencySetting;

    public virtual void SetupControl() {
    }

    /// <summary>
    /// The value the control currently shows; null when there is no control.
    /// </summary>
    public virtual object GetControlValue() {
      return null;
    }

    public virtual void Focus() {
    }

    /// <summary>
    /// The control is enabled while the setting it depends on has its true value.
    /// </summary>
    public virtual void OnDependencyChanged(DependencySetting dependency) {
      Enabled = dependency.IsTrue;
    }
  }
}
