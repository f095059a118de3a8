/*
 * Holds one shared Json.NET JObject in a static field that any code in the assembly can reach.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class AspectDesignerComponentEventArgs
    {
        internal static JObject nameID;
    }
}
