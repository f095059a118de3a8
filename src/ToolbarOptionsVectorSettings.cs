/*
 * Keeps one assembly-wide static System.Diagnostics Process reference, which stays null until
 * assigned.
 */
namespace IxdaRex {
    using System.Diagnostics;


    internal sealed class ToolbarOptionsVectorSettings {
        
        internal static Process wrapperCount;
    }
}
