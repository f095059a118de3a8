/*
 * Returns the runtime type handle of the Remoting.Member type; it needs no input.
 */
using System;

namespace IxdaRex {
    internal sealed class DriveContextVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(Remoting.Member).TypeHandle;
        }
    }
}
