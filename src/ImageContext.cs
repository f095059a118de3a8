/*
 * Casts an object to MemoryDesigner, raising InvalidCastException for any other type.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class ImageContext
    {
        internal static MemoryDesigner ReduceMethod (object keywordsList)
        {
            return (MemoryDesigner)keywordsList;
        }
    }
}
