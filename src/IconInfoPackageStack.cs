/*
 * Allocates a ClientSentinelInfo array of the given length; negative lengths throw
 * OverflowException.
 */
namespace IxdaRex
{
    internal sealed class IconInfoPackageStack
    {
        internal static Seldevel.Controller.ClientSentinelInfo[] HideFile(int queryPosition) => new Seldevel.Controller.ClientSentinelInfo[queryPosition];
    }
}
