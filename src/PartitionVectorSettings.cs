/*
 * Keeps one assembly-wide static array of ClientSentinelInfo entries, which stays null until
 * assigned.
 */
namespace IxdaRex {
    using Seldevel.Controller;


    internal sealed class PartitionVectorSettings {
        
        internal static ClientSentinelInfo[] wrapperCount;
    }
}
