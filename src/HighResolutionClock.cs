/*
 * Converts the Stopwatch timestamp into 100-nanosecond ticks, ten million per second.
 */
namespace IxdaRex {
    using System.Diagnostics;
    
    
    public static class HighResolutionClock {
        
        public static long GetTicks() {
            return ((long)((double)Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency * 1e+07));
        }
    }
}
