/*
 * Casts an object to ShareEntry with as, yielding null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class ConfigEditor
    {
        internal static Seldevel.Share.ShareEntry ClearTextFile(object currentWrapper) => currentWrapper as Seldevel.Share.ShareEntry;
    }
}
