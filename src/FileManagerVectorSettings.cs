/*
 * Returns the runtime type handle of the ScriptEditor CustomCommands type.
 */
using System;
using ScriptEditor;

namespace IxdaRex {
    internal sealed class FileManagerVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(CustomCommands).TypeHandle;
        }
    }
}
