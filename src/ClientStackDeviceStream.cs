namespace IxdaRex
{
	internal sealed class ClientStackDeviceStream
	{
		internal static object[] Value;
	}
}
