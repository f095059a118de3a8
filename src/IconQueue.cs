/*
 * Allocates an IRouteHostStat array of the given length.
 */
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class IconQueue
    {
        internal static IRouteHostStat[] ClearTextFile(int currentWrapper) => new IRouteHostStat[currentWrapper];
    }
}
