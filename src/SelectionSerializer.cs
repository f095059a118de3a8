/*
 * Casts an object to the License type from Seldevel.Licensing, and throws on mismatch.
 */
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class SelectionSerializer
    {
        internal static License ReduceMethod(object keywordsList)
        {
            return (License)keywordsList;
        }
    }
}
