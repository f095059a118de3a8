/*
 * Pairs a script type with a function name; ToString renders them as "Type: Function" for display.
 */
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json.Schema;

namespace MetaUI
{
  public class MetaScript
  {
    [XmlAttribute("Type")]
    public ScriptType Type;

    [XmlAttribute("Function")]
    public string Function;

    public override string ToString()
    {
      return Type.ToString() + ": " + Function;
    }
  }
}
