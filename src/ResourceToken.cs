/*
 * Casts an object to SettingAttribute from Seldevel.Settings, and throws when the object does not
 * match.
 */
using Seldevel.Settings;

namespace IxdaRex
{
    internal sealed class ResourceToken
    {
        internal static SettingAttribute ReduceMethod(object keywordsList)
        {
            return (SettingAttribute)keywordsList;
        }
    }
}
