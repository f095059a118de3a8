/*
 * Holds one shared static NamedPipeClientStream reference, null until it is assigned.
 */
using System.IO.Pipes;

namespace IxdaRex
{
    internal sealed class StoreScopeComponentEventArgs
    {
        internal static NamedPipeClientStream nameID;
    }
}
