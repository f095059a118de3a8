/*
 * Casts an object to ButtonBase with as, yielding null for non-button objects.
 */
using System.Windows.Controls.Primitives;

namespace IxdaRex
{
    internal sealed class BitmapOptions
    {
        internal static ButtonBase ReduceMethod(object keywordsList)
        {
            return keywordsList as ButtonBase;
        }
    }
}
