/*
 * Returns the runtime type handle of ConstructClass from the Remoting namespace via typeof.
 */
using System;
using Remoting;

namespace IxdaRex
{
    internal sealed class DialogLayoutComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(ConstructClass).TypeHandle;
        }
    }
}
