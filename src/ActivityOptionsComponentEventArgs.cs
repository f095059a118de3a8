/*
 * Returns the runtime type handle of void, obtained through typeof(void).
 */
using System;

namespace IxdaRex
{
    internal sealed class ActivityOptionsComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(void).TypeHandle;
        }
    }
}
