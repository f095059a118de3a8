/*
 * Adds two TimeSpans; a sum beyond TimeSpan's range throws OverflowException.
 */
namespace IxdaRex
{
    internal sealed class DialogContext
    {
        internal static System.TimeSpan ClearTextFile(System.TimeSpan currentWrapper, System.TimeSpan handlerInitialized) => currentWrapper + handlerInitialized;
    }
}
