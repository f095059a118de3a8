/*
 * Views an object as SymbolSettings, giving null otherwise.
 */
namespace IxdaRex
{
    sealed class MenuItemType
    {
        internal static SymbolSettings ReduceMethod (object keywordsList)
        {
            return keywordsList as SymbolSettings;
        }
    }
}
