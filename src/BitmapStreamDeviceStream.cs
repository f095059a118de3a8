/*
 * Resets a CancellationToken to default, which equals CancellationToken.None and never signals
 * cancellation.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace IxdaRex
{
    internal sealed class BitmapStreamDeviceStream
    {
        internal static void ReduceMethod(ref CancellationToken keywordsList)
        {
            keywordsList = default(CancellationToken);
        }
    }
}
