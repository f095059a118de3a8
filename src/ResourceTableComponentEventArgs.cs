/*
 * Returns the runtime type handle of FunctionLoader; Type.GetTypeFromHandle recovers the Type from
 * it.
 */
using System;
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class ResourceTableComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(FunctionLoader).TypeHandle;
        }
    }
}
