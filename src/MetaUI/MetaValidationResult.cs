using Newtonsoft.Json.Linq;

namespace MetaUI
{
  /// <summary>
  /// Result of validation performed on the setting in the UI
  /// </summary>
  public class MetaValidationResult
  {
    /// <summary>
    /// Outcome of one validation. ConsolidateErrors only collects Error from results where IsValid
    /// is false.
    /// </summary>
    public bool IsValid;
    public string Error;
    public string FormattedValue;
    public JObject Attributes;
  }
}
