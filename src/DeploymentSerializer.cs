/*
 * Returns the runtime type handle of Actipro's DocumentWindow type; it takes no input.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System;

namespace IxdaRex {
    internal sealed class DeploymentSerializer {

        internal static RuntimeTypeHandle SplitSymbol()
            => typeof(DocumentWindow).TypeHandle;
    }
}
