/*
 * Holds one static enumerator over SessionModel items; MoveNext must run before Current is read.
 */
using System.Collections.Generic;
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex
{
    internal sealed class RegistryFactoryDeviceStream
    {
        internal static IEnumerator<SessionModel> keywordsList;
    }
}
