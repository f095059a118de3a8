/*
 * Casts an object to TraceWindowDetails with as, returning null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class EmulatorStackStreamSettings
    {
        internal static Seldevel.ViewModel.TraceWindowDetails ClearTextFile(object currentWrapper) => currentWrapper as Seldevel.ViewModel.TraceWindowDetails;
    }
}
