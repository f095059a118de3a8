/*
 * Callback signature that receives one IAggregationProcessState.
 */
namespace IxdaRex
{
    public delegate void ProjectDesigner(Seldevel.Controller.IAggregationProcessState args);
}
