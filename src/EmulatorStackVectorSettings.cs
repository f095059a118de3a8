/*
 * Returns the object as an Actipro DynamicLexer, or null when it is another type.
 */
using ActiproSoftware.Text.Lexing.Implementation;

namespace IxdaRex {
    internal sealed class EmulatorStackVectorSettings {

        internal static DynamicLexer SplitSymbol(object wrapperCount) {
            return wrapperCount as DynamicLexer;
        }
    }
}
