/*
 * Caches whether a setting's value matches a target parsed from text, and on Set notifies the
 * owning control only when that result flips.
 */
namespace MetaUI {
  public class DependencySetting {
    public MetaControl Meta;
    public MetaSetting Setting;
    public object TrueValue;
    public bool IsTrue;

    public DependencySetting(MetaSetting setting, MetaControl meta, string trueValue) {
      Setting = setting;
      Meta = meta;
      TrueValue = setting.StringToValueType(trueValue, DisplayFormat.NotSpecified);
      IsTrue = GetIsTrue();
    }

    bool GetIsTrue() {
      object v = Setting.GetValue();
      bool result = object.Equals(v, TrueValue);
      if (!result && v is int) {
        // For integers, any two non-negative values also match, e.g. target 0 and current value 3.
        result = (int)TrueValue >= 0 && (int)v >= 0;
      }
      return result;
    }

    public void Set() {
      bool isTrue = GetIsTrue();
      if (isTrue != IsTrue) {
        IsTrue = isTrue;
        Meta.OnDependencyChanged(this);
      }
    }
  }
}
