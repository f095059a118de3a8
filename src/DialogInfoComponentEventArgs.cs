/*
 * Returns the runtime type handle of Member from the Remoting namespace via typeof.
 */
using System;
using Remoting;

namespace IxdaRex
{
    internal sealed class DialogInfoComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(Member).TypeHandle;
        }
    }
}
