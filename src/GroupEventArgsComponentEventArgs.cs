/*
 * Allocates a DirectoryOptions array of the given length; a negative length throws
 * OverflowException.
 */
using System.Reactive;

namespace IxdaRex
{
    internal sealed class GroupEventArgsComponentEventArgs
    {
        internal static DirectoryOptions[] PublishIcon(int nameID)
        {
            return new DirectoryOptions[nameID];
        }
    }
}
