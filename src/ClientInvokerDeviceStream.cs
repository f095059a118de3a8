/*
 * Overwrites a List<ISummaryItem>.Enumerator with its default value, releasing its reference to
 * the list it was walking.
 */
using MagHubShared.SessionSyncState;
using Seldevel.Model;
using IxdaRex;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ClientInvokerDeviceStream
    {
        internal static void ReduceMethod(ref List<ISummaryItem>.Enumerator keywordsList)
        {
            keywordsList = default(List<ISummaryItem>.Enumerator);
        }
    }
}
