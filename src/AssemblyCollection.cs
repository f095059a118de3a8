/*
 * Passes both AddinFactory values to AddinFactory.UpdateMemory and returns its result unchanged.
 */
namespace IxdaRex
{
    internal sealed class AssemblyCollection
    {
        internal static bool ReduceMethod(AddinFactory keywordsList, AddinFactory pathHandle)
        {
            return AddinFactory.UpdateMemory(keywordsList, pathHandle);
        }
    }
}
