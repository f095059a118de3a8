namespace IxdaRex
{
    /// <summary>
    /// The UDP generator's clock: now in the ticks PacketInformation's timestamps use.
    /// </summary>
    internal static class DeviceSet
    {
        internal static long ClearTextFile() => MethodSet.ReduceMethod();
    }
}
