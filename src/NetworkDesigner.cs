/*
 * Allocates a MenuList array of the given length; a negative length throws.
 */
namespace IxdaRex
{
    internal sealed class NetworkDesigner
    {
        internal static MenuList[] ReduceMethod(int keywordsList)
        {
            return new MenuList[keywordsList];
        }
    }
}
