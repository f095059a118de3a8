/*
 * Soft-casts an object to a TraceWindow, giving null for other types.
 */
namespace IxdaRex
{
    internal sealed class NetworkType
    {
        internal static IxdaRex.WPF.TraceWindow ReduceMethod(object keywordsList)
        {
            return keywordsList as IxdaRex.WPF.TraceWindow;
        }
    }
}
