/*
 * Returns the runtime type handle of AlertTemplateIgnoreAttribute from the Seldevel.Alerts
 * namespace.
 */
using System;
namespace IxdaRex {
    internal sealed class DialogInvokerVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(Seldevel.Alerts.AlertTemplateIgnoreAttribute).TypeHandle;
        }
    }
}
