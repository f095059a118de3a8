/*
 * Casts an object to SelectionOptions, throwing InvalidCastException on other types.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class BitmapInvoker
    {
        internal static SelectionOptions ReduceMethod(object keywordsList)
        {
            return (SelectionOptions)keywordsList;
        }
    }
}
