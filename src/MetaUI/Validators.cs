/*
 * Checks a control against a non-script rule; only Number rules are handled, passing when the
 * value text parses as a 32-bit integer, so "12" passes while "1.5", empty text or a null value
 * fail with an error prefixed by the control's label.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MetaUI {
  public class Validators {
    public Validators() {
    }

    public static void Validate(MetaValidationRule rule, MetaControl meta, MetaValidationResult result) {
      if (rule.Type == ValidationType.Number) {
        result.IsValid = IsNumber(meta.Value == null ? string.Empty : meta.Value.ToString());

        if (!result.IsValid) {
          result.Error =  meta.Label + ": Value must be an integer.";
        }
      }
    }

    public static bool IsNumber(string text) {
      int val;
      return Int32.TryParse(text, out val);
    }
  }
}
