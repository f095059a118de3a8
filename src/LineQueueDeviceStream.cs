/*
 * Clears a caller's nullable CancellationToken to null through the ref parameter, so the variable
 * holds no token rather than CancellationToken.None.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Serialization;
using PacketDotNet;

namespace IxdaRex
{
    sealed class LineQueueDeviceStream
    {
        internal static void ReduceMethod (ref global::System.Threading.CancellationToken? keywordsList)
        {
            keywordsList = default(CancellationToken?);
        }
    }
}
