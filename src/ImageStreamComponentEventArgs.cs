/*
 * Clears the caller's nullable CancellationToken, so its HasValue becomes false.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace IxdaRex
{
    internal sealed class ImageStreamComponentEventArgs
    {
        internal static void PublishIcon(ref CancellationToken? nameID)
        {
            nameID = null;
        }
    }
}
