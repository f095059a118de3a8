/*
 * Allocates a ProcessConnectionModel array of the given length; a negative length throws
 * OverflowException.
 */
namespace IxdaRex
{
    internal sealed class DatabaseInvokerStreamSettings
    {
        internal static IxdaRex.WPF.ProcessWindow.ProcessConnectionModel[] ClearTextFile(int currentWrapper) => new IxdaRex.WPF.ProcessWindow.ProcessConnectionModel[currentWrapper];
    }
}
