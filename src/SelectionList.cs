/*
 * Overwrites the referenced AddinQueue variable with its default value.
 */
namespace IxdaRex
{
    internal sealed class SelectionList
    {
        internal static void ReduceMethod(ref AddinQueue keywordsList)
        {
            keywordsList = default(AddinQueue);
        }
    }
}
