/*
 * Returns the runtime type handle of System.Void, the type named by void.
 */
using System;

namespace IxdaRex
{
    internal sealed class ConnectionStreamPackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(void).TypeHandle;
    }
}
