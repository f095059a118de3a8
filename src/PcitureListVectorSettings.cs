/*
 * Keeps one assembly-wide static reflected PropertyInfo reference, which starts out null.
 */
namespace IxdaRex {
    using System.Reflection;


    internal sealed class PcitureListVectorSettings {
        
        internal static PropertyInfo wrapperCount;
    }
}
