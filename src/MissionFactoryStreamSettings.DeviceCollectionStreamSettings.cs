/*
 * Casts an object to SummaryWindowDetails with as, returning null when it is another type.
 */
namespace IxdaRex
{
    internal sealed class DeviceCollectionStreamSettings
    {
        internal static Seldevel.ViewModel.SummaryWindowDetails ClearTextFile(object currentWrapper) => currentWrapper as Seldevel.ViewModel.SummaryWindowDetails;
    }
}
