/*
 * Casts an object to a WPF GridViewColumnHeader with as, yielding null otherwise.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class AspectEditor
    {
        internal static GridViewColumnHeader ReduceMethod(object keywordsList)
        {
            return keywordsList as GridViewColumnHeader;
        }
    }
}
