/*
 * Keeps one assembly-wide static in-memory MemoryStream buffer, which stays null until code
 * assigns it.
 */
namespace IxdaRex {


    internal sealed class VectorConverterVectorSettings {
        
        internal static System.IO.MemoryStream wrapperCount;
    }
}
