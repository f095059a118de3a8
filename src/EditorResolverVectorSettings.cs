/*
 * Returns the object as a Win32Exception, or null when it is not one.
 */
using System.ComponentModel;

namespace IxdaRex {
    internal sealed class EditorResolverVectorSettings {

        internal static Win32Exception SplitSymbol(object wrapperCount) {
            return wrapperCount as Win32Exception;
        }
    }
}
