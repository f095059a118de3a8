/*
 * Keeps one assembly-wide static enumerator over AspectTable.AspectResolver items, which starts
 * out null.
 */
namespace IxdaRex {
    using System.Collections.Generic;


    internal sealed class SymbolTypeVectorSettings {
        
        internal static IEnumerator<AspectTable.AspectResolver> wrapperCount;
    }
}
