/*
 * Reads a Json.NET token as a string through its explicit string conversion.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex;

internal sealed class TextFileAttribute
{
  internal static string ClearTextFile(JToken currentWrapper)
  {
    return (string)currentWrapper;
  }
}
