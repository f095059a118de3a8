/*
 * Holds validation rules in order; GetRuleByName returns the first rule whose Name matches
 * exactly, or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using System.Xml.Serialization;
using System.Linq;

namespace MetaUI
{
  public class ValidationList
  {
    public List<MetaValidationRule> Rules = new List<MetaValidationRule>();

    public MetaValidationRule GetRuleByName(string name)
    {
      return Rules.FirstOrDefault(r => r.Name == name);
    }
  }
}
