/*
 * Casts an object to ExpandoObject with as, yielding null on mismatch.
 */
using System.Dynamic;

namespace IxdaRex
{
    internal sealed class AddinLayout
    {
        internal static ExpandoObject ReduceMethod(object keywordsList)
        {
            return keywordsList as ExpandoObject;
        }
    }
}
