namespace IxdaRex
{
	internal sealed class DiskDeviceStream
	{
		internal static DeviceSerializer.DataGridDeviceRow[] Value;
	}
}
