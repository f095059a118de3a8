/*
 * Returns the runtime type handle of the Remoting.ConstructClass type.
 */
using System;

namespace IxdaRex
{
    internal sealed class CommandStreamPackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(Remoting.ConstructClass).TypeHandle;
    }
}
