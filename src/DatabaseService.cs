/*
 * Casts an object to JObject; any other non-null type throws InvalidCastException.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class DatabaseService
    {
        internal static JObject ClearTextFile(object currentWrapper) => (JObject)currentWrapper;
    }
}
