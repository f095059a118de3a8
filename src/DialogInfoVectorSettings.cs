/*
 * Returns the runtime type handle of void; the method takes no input.
 */
using System;
namespace IxdaRex {
    internal sealed class DialogInfoVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(void).TypeHandle;
        }
    }
}
