/*
 * Returns the runtime type handle of the Remoting.Member type.
 */
using System;

namespace IxdaRex
{
    internal sealed class AddinStackPackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(Remoting.Member).TypeHandle;
    }
}
