/*
 * Callback signature for a summary change, given an ISummaryChangedEventArgs object.
 */
namespace IxdaRex
{
    public delegate void ResourceSet(Seldevel.Model.ISummaryChangedEventArgs args);
}
