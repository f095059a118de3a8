/*
 * Keeps one assembly-wide static FileInfo reference, which stays null until something assigns it.
 */
namespace IxdaRex {
    using System.IO;


    internal sealed class PathResolverVectorSettings {
        
        internal static FileInfo wrapperCount;
    }
}
