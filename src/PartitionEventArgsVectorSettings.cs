/*
 * Keeps one assembly-wide static StreamWriter reference, which starts out null until something
 * assigns it.
 */
namespace IxdaRex {
    using System.IO;


    internal sealed class PartitionEventArgsVectorSettings {
        
        internal static StreamWriter wrapperCount;
    }
}
