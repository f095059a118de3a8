/*
 * Casts an object to EmulatorHelper, throwing InvalidCastException for any other type.
 */
using Seldevel.Settings;

namespace IxdaRex
{
    internal sealed class ActionDictionary
    {
        internal static EmulatorHelper ReduceMethod(object keywordsList)
        {
            return (EmulatorHelper)keywordsList;
        }
    }
}
