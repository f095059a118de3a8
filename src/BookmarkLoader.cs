/*
 * Casts an object to the DisplaySettingsChangedHandler delegate type, throwing
 * InvalidCastException on mismatch.
 */
using Seldevel.Settings;

namespace IxdaRex
{
    internal sealed class BookmarkLoader
    {
        internal static DisplaySettingsChangedHandler ReduceMethod(object keywordsList)
        {
            return (DisplaySettingsChangedHandler)keywordsList;
        }
    }
}
