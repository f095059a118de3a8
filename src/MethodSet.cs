using System;

namespace IxdaRex
{
    internal static class MethodSet
    {
        /// <summary>
        /// Now, in UTC DateTime ticks: the clock of probe send, reply and timeout times and of schedules.
        /// </summary>
        internal static long ReduceMethod() => DateTime.UtcNow.Ticks;
    }
}
