/*
 * Returns the runtime type handle of WINDOWPLACEMENT, which Type.GetTypeFromHandle turns back into
 * a Type.
 */
using System;
using IxdaRex.WPF;
using IxdaRex.WPF.Helpers;

namespace IxdaRex
{
    internal sealed class QueueStreamComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(WINDOWPLACEMENT).TypeHandle;
        }
    }
}
