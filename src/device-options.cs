namespace IxdaRex
{
    /// <summary>
    /// Callback with no arguments, raised when the hub client changes.
    /// </summary>
    public delegate void DeviceOptions();
}
