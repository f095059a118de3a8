/*
 * Keeps one static dictionary from int keys to ServerInvoker values, which starts out null.
 */
namespace IxdaRex {
    using System.Collections.Generic;


    internal sealed class PathConverterVectorSettings {
        
        internal static Dictionary<int, ServerInvoker> wrapperCount;
    }
}
