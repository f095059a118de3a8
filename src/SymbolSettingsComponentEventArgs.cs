/*
 * Returns the runtime type handle of ViewStack; Type.GetTypeFromHandle recovers the Type from it.
 */
using System;

namespace IxdaRex
{
    internal sealed class SymbolSettingsComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(ViewStack).TypeHandle;
        }
    }
}
