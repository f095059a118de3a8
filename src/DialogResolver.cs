/*
 * True when the first DateTime has fewer ticks than the second, ignoring Kind.
 */
namespace IxdaRex
{
    internal sealed class DialogResolver
    {
        internal static bool ClearTextFile(System.DateTime currentWrapper, System.DateTime handlerInitialized) => currentWrapper < handlerInitialized;
    }
}
