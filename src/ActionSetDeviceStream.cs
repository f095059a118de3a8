/*
 * Allocates a ProcessConnectionModel array of the given length with default elements; negative
 * lengths throw OverflowException.
 */
using Seldevel.Common;
using IxdaRex.WPF.ProcessWindow;

namespace IxdaRex
{
    internal sealed class ActionSetDeviceStream
    {
        internal static ProcessConnectionModel[] ReduceMethod(int keywordsList)
        {
            return new ProcessConnectionModel[keywordsList];
        }
    }
}
