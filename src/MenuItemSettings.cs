/*
 * Allocates a MenuSerializer array of the given length, each element at its default value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    sealed class MenuItemSettings
    {
        internal static MenuSerializer[] ReduceMethod (int keywordsList)
        {
            return new MenuSerializer[keywordsList];
        }
    }
}
