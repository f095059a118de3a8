/*
 * Returns the type handle of the open generic Nullable definition, not any closed form.
 */
using System;

namespace IxdaRex {
    internal sealed class DockingPaneResolverVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(Nullable<>).TypeHandle;
        }
    }
}
