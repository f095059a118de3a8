/*
 * Casts an object to SerializableSettings, throwing InvalidCastException on other types.
 */
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class BookmarkLayout
    {
        internal static SerializableSettings ReduceMethod(object keywordsList)
        {
            return (SerializableSettings)keywordsList;
        }
    }
}
