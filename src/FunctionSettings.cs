/*
 * True when two TimeSpans differ in tick count.
 */
namespace IxdaRex
{
    internal sealed class FunctionSettings
    {
        internal static bool ClearTextFile(System.TimeSpan currentWrapper, System.TimeSpan handlerInitialized) => currentWrapper != handlerInitialized;
    }
}
