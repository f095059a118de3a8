/*
 * Holds one static dictionary from int keys to AssistantDictionary, which is null until created.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class StubDesignerDeviceStream
    {
        internal static Dictionary<int, AssistantDictionary> keywordsList;
    }
}
