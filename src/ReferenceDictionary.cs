/*
 * Allocates a BaseConfiguration array of the given length, with each element at its default; a
 * negative length throws.
 */
using Seldevel.Settings;

namespace IxdaRex
{
    internal sealed class ReferenceDictionary
    {
        internal static BaseConfiguration[] ReduceMethod(int keywordsList)
        {
            return new BaseConfiguration[keywordsList];
        }
    }
}
