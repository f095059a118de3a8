/*
 * Callback type that receives ISentinelLndDeviceDataArgs and returns nothing.
 */
using Seldevel.Controller;

namespace IxdaRex;

public delegate void BuilderHelper(ISentinelLndDeviceDataArgs args);
