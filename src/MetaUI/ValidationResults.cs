/*
 * Collects validation results; ConsolidateErrors joins the non-empty errors of invalid results,
 * one per line, trimming the leading newline.
 */
using System.Collections.Generic;

namespace MetaUI
{
  public class ValidationResults : List<MetaValidationResult>
  {
    public string ConsolidateErrors()
    {
      var allErrs = string.Empty;
      foreach (var result in this)
      {
        if (!result.IsValid && !string.IsNullOrEmpty(result.Error))
        {
          allErrs += "\n" + result.Error;
        }
      }

      return allErrs.Trim();
    }
  }
}
