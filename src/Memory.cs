/*
 * Casts an object to an Action of CommandTable; mismatches throw InvalidCastException.
 */
using System;

namespace IxdaRex {
    internal sealed class Memory {

        internal static Action<CommandTable> SplitSymbol(object wrapperCount)
            => (Action<CommandTable>)wrapperCount;
    }
}
