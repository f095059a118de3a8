/*
 * Returns the runtime type handle of SerializableSetting without creating an instance.
 */
using System;
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class ComponentManagerPackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(SerializableSetting).TypeHandle;
    }
}
