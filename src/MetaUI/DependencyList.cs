using System.Collections.Generic;

namespace MetaUI {
  /// <summary>
  /// The dependencies on one setting; each is re-checked when the setting changes.
  /// </summary>
  public class DependencyList : List<DependencySetting> {
    public void SettingChanged() {
      foreach (var dependency in this) {
        dependency.Set();
      }
    }
  }
}
