/*
 * Holds one shared static enumerator over DeploymentSet values, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class StoreInvokerComponentEventArgs
    {
        internal static IEnumerator<DeploymentSet> nameID;
    }
}
