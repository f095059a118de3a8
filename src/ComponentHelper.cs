/*
 * Casts an object to EventHandler<MenuList>, throwing InvalidCastException on mismatch.
 */
namespace IxdaRex
{
    internal sealed class ComponentHelper
    {
        internal static System.EventHandler<MenuList> ReduceMethod(object keywordsList)
        {
            return (System.EventHandler<MenuList>)keywordsList;
        }
    }
}
