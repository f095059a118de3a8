using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MetaUI
{
  using System.Dynamic;

  public static class ExpandoObjectExtensions
  {
    /// <summary>
    /// Deep copy a dynamic object by converting it to a string and deserializing it back.
    /// </summary>
    public static ExpandoObject DeepCopy(this ExpandoObject expando)
    {
      // Null in, null out.
      if (expando == null) return null;
      var expConv = new ExpandoObjectConverter();

      // The JSON round trip rebuilds nested objects as new ExpandoObjects, so the copy shares no
      // nested containers with the source.
      return JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeObject(expando, expConv), expConv);
    }
  }
}
