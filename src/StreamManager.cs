/*
 * Returns the runtime type handle of Seldevel.Utils.TimeSpanParser, imported under an alias and
 * resolved when the method is compiled.
 */
using System;
using TimeSpanParser = Seldevel.Utils.TimeSpanParser;

namespace IxdaRex
{
    internal sealed class StreamManager
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(TimeSpanParser).TypeHandle;
        }
    }
}
