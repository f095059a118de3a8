/*
 * Returns the runtime type handle of SerializableSetting; Type.GetTypeFromHandle recovers the Type
 * from it.
 */
using System;
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class MenuItemTokenComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(SerializableSetting).TypeHandle;
        }
    }
}
