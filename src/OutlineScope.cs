/*
 * Joins all the strings with no separator, and null items count as empty; for example, {"a", null,
 * "b"} gives "ab".
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class OutlineScope
    {
        internal static string PublishIcon(string[] nameID)
        {
            return string.Concat(nameID);
        }
    }
}
