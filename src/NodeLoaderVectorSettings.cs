/*
 * Returns the runtime type handle of Remoting.BeforeSerialize; no input is needed.
 */
using System;

namespace IxdaRex {
    internal sealed class NodeLoaderVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol()
            => typeof(Remoting.BeforeSerialize).TypeHandle;
    }
}
