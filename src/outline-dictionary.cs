/*
 * Callback signature for a settings change, given an ISettingsChangedEventArgs object.
 */
namespace IxdaRex
{
    public delegate void OutlineDictionary(Seldevel.Model.ISettingsChangedEventArgs args);
}
