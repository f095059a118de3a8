/*
 * Casts an object to EventHandler<NodeEventArgs>, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class DiskService
    {
        internal static System.EventHandler<NodeEventArgs> ClearTextFile(object currentWrapper) => (System.EventHandler<NodeEventArgs>)currentWrapper;
    }
}
