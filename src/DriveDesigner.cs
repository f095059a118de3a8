/*
 * Casts an object to JProperty, throwing InvalidCastException for other token types.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class DriveDesigner
    {
        internal static JProperty ClearTextFile(object currentWrapper) => (JProperty)currentWrapper;
    }
}
