/*
 * Casts an object to ControlElementSize with as, giving null for other types.
 */
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    internal sealed class AddinManager
    {
        internal static ControlElementSize ReduceMethod(object keywordsList)
        {
            return keywordsList as ControlElementSize;
        }
    }
}
