/*
 * Allocates an Actipro Ordering array of the given length with each slot at its default value.
 */
using ActiproSoftware.Text.Utility;

namespace IxdaRex
{
    internal sealed class XmlFileListComponentEventArgs
    {
        internal static Ordering[] PublishIcon(int nameID)
        {
            return new Ordering[nameID];
        }
    }
}
