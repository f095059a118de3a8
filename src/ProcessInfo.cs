/*
 * Casts an object to SettingsBase, and throws when the object is not of that type.
 */
using Seldevel.Settings;

namespace IxdaRex
{
    internal sealed class ProcessInfo
    {
        internal static SettingsBase ReduceMethod(object keywordsList)
        {
            return (SettingsBase)keywordsList;
        }
    }
}
