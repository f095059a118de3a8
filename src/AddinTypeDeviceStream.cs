/*
 * Returns a PaneHelper array's length as nuint; null throws.
 */
namespace IxdaRex
{
    internal sealed class AddinTypeDeviceStream
    {
        internal static nuint ReduceMethod(PaneHelper[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
