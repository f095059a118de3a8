/*
 * Views an object as DisplaySettings, giving null for null or other types.
 */
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class LineList
    {
        internal static DisplaySettings ReduceMethod (object keywordsList)
        {
            return keywordsList as DisplaySettings;
        }
    }
}
