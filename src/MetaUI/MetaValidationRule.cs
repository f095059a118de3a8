/*
 * Holds one validation rule read from XML attributes and turns its Attributes text, one key=value
 * pair per line, into a JObject on first access to JAttributes, then caches it.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace MetaUI
{
  /// <summary>
  /// Single rule to run validation against
  /// </summary>
  public class MetaValidationRule
  {
    [XmlAttribute]
    public ValidationType Type { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public string Attributes { get; set; }

    [XmlIgnore]
    JObject _jAttributes = null;
    [XmlIgnore]
    public JObject JAttributes
    {
      get
      {
        if (_jAttributes == null)
        {
          ParseAttributes();
        }
        return _jAttributes;
      }
    }

    /// <summary>
    /// Example: "Min=3\nMax=10" builds {Min:'3',Max:'10',}; lines with no '=' after the first
    /// character, or with more than one '=', are skipped.
    /// </summary>
    void ParseAttributes()
    {
      var json = string.Empty;
      var lines = Attributes.Split(new char[] { '\n' });
      foreach (var attr in lines)
      {
        if (attr.IndexOf("=") > 0)
        {
          var pair = attr.Split(new char[] { '=' });
          if (pair.Length == 2)
          {
            var key = pair[0].Trim();
            var value = pair[1].Trim();

            json += $"{key}:'{value}'," ;
          }
        }
      }

      _jAttributes = JObject.Parse($"{{{json}}}");

    }
  }
}
