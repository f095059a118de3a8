/*
 * Returns the runtime type handle of StreamManager; Type.GetTypeFromHandle recovers the Type from
 * it.
 */
using System;
using System.Windows;
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class MenuTreeComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(StreamManager).TypeHandle;
        }
    }
}
