/*
 * Tests two ControlElementSize values for equality, using the == operator that type defines, with
 * the arguments in the given order.
 */
using ElementSize = Seldevel.ScriptedDOMPage.ControlElementSize;

namespace IxdaRex
{
    internal sealed class ProjectDictionary
    {
        internal static bool ReduceMethod(ElementSize keywordsList, ElementSize pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }
}
