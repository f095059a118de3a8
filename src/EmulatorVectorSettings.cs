/*
 * Returns the runtime type handle of the Remoting.Contract type; no input is needed.
 */
using System;

namespace IxdaRex {
    internal sealed class EmulatorVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(Remoting.Contract).TypeHandle;
        }
    }
}
