/*
 * Allocates a System.Reflection.Assembly array of the given length; all slots start null, and a
 * negative length throws.
 */
namespace IxdaRex
{
    internal sealed class StoreSerializer
    {
        internal static System.Reflection.Assembly[] ReduceMethod(int keywordsList)
        {
            return new System.Reflection.Assembly[keywordsList];
        }
    }
}
