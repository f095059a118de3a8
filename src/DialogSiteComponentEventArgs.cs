/*
 * Holds one shared static DirectoryStream reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class DialogSiteComponentEventArgs
    {
        internal static DirectoryStream nameID;
    }
}
