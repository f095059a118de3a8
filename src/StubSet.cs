/*
 * Returns true when two ControlElementSize values differ, using the != operator that type defines,
 * with the arguments in the given order.
 */
using ElementSize = Seldevel.ScriptedDOMPage.ControlElementSize;

namespace IxdaRex
{
    internal sealed class StubSet
    {
        internal static bool ReduceMethod(ElementSize keywordsList, ElementSize pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }
}
