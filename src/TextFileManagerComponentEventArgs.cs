/*
 * Allocates a BuilderType array of the given length; a negative length throws OverflowException.
 */
using Remoting;
using Message = Remoting.Message;

namespace IxdaRex
{
    internal sealed class TextFileManagerComponentEventArgs
    {
        internal static BuilderType[] PublishIcon(int nameID)
        {
            return new BuilderType[nameID];
        }
    }
}
