/*
 * Casts an object to the GeneralSettingsChangedHandler delegate type, throwing
 * InvalidCastException on other types.
 */
using Seldevel.Common;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    internal sealed class AddinService
    {
        internal static GeneralSettingsChangedHandler ReduceMethod(object keywordsList)
        {
            return (GeneralSettingsChangedHandler)keywordsList;
        }
    }
}
