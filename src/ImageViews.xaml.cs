/*
 * Resets the caller's SsdpDevice task awaiter, passed by reference, to default.
 */
using System.Runtime.CompilerServices;
using SsdpRadar;

namespace IxdaRex
{
    internal sealed class ImageManagerPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<SsdpDevice> queryPosition) => queryPosition = default;
    }
}
