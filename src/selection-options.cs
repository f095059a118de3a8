/*
 * Callback signature for a target host change, given an ITargetHostChangedArgs object.
 */
namespace IxdaRex
{
    public delegate void SelectionOptions(Seldevel.Controller.ITargetHostChangedArgs args);
}
