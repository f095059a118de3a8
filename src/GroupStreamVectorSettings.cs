/*
 * Returns the runtime type handle of AssistantLoader; it takes no input.
 */
using System;

namespace IxdaRex {
    internal sealed class GroupStreamVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol()
            => typeof(AssistantLoader).TypeHandle;
    }
}
