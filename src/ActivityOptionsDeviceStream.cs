/*
 * Returns an EncodingInfo array's length as nuint; a null array throws.
 */
using System.Text;

namespace IxdaRex
{
    internal sealed class ActivityOptionsDeviceStream
    {
        internal static nuint ReduceMethod(EncodingInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
