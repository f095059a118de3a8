/*
 * Returns the runtime type handle of Seldevel's TimeSpanParser utility type.
 */
using System;

namespace IxdaRex {
    internal sealed class EmulatorInfo {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(Seldevel.Utils.TimeSpanParser).TypeHandle;
        }
    }
}
