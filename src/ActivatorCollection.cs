/*
 * Callback type that takes one ISentinelLndDeviceDataArgs and returns nothing, so handlers can be
 * stored and invoked later.
 */
using Seldevel.Controller;

namespace IxdaRex
{

    public delegate void ActivatorCollection(ISentinelLndDeviceDataArgs args);
}
