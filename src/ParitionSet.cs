/*
 * Callback signature for a configuration change, given an IConfigurationChangedArgs object.
 */
namespace IxdaRex
{
    public delegate void PartitionSet(Seldevel.Controller.IConfigurationChangedArgs args);
}
