/*
 * Keeps one assembly-wide static FileStream reference, which stays null until code assigns it.
 */
namespace IxdaRex {
    using System.IO;


    internal sealed class TemplateSetVectorSettings {
        
        internal static FileStream wrapperCount;
    }
}
