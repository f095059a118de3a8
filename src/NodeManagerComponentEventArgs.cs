
/*
 * Narrows an object to ConnectionContext with the as operator and yields null when the type does
 * not match.
 */
namespace IxdaRex
{
    internal sealed class NodeManagerComponentEventArgs
    {
        internal static ConnectionContext PublishIcon(object nameID)
        {
            return nameID as ConnectionContext;
        }
    }
}
