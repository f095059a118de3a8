/*
 * Holds one internal static SessionModel slot that the whole assembly shares.
 */
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex
{
    internal sealed class TreeNodeLayoutDeviceStream
    {
        internal static SessionModel keywordsList;
    }
}
