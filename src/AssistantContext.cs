/*
 * Holds a single process-wide static DeploymentScope field, with no initialization or locking.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    internal sealed class AssistantContext {
        internal static DeploymentScope _CurrentDC;
    }
}
