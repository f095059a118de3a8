/*
 * Casts an object to FunctionLoader; an object of any other type throws InvalidCastException.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class StoreOptionsComponentEventArgs
    {
        internal static FunctionLoader PublishIcon(object nameID)
        {
            return (FunctionLoader)nameID;
        }
    }
}
