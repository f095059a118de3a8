/*
 * Casts an object to ActivatorService, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class FormList
    {
        internal static ActivatorService ClearTextFile(object currentWrapper) => (ActivatorService)currentWrapper;
    }
}
