/*
 * Returns the runtime type handle of ControlSettings, resolved when the method is compiled.
 */
using System;

namespace IxdaRex
{
    internal sealed class StubResolver
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(ControlSettings).TypeHandle;
        }
    }
}
