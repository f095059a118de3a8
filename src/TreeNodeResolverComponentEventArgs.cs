/*
 * Returns the runtime type handle of the open generic Nullable<> definition, not of any closed
 * Nullable<T>.
 */
using System;

namespace IxdaRex
{
    internal sealed class TreeNodeResolverComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(Nullable<>).TypeHandle;
        }
    }
}
