/*
 * Returns the runtime type handle of HasSurrogateType from the Remoting namespace via typeof.
 */
using System;
using Remoting;

namespace IxdaRex
{
    internal sealed class EmulatorOptionsComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(HasSurrogateType).TypeHandle;
        }
    }
}
