/*
 * Clears a caller's nullable float to null through the ref parameter.
 */
using System.CodeDom;

namespace IxdaRex
{
    sealed class EditorAttribute
    {
        internal static void ReduceMethod (ref float? keywordsList)
        {
            keywordsList = default(float?);
        }
    }
}
