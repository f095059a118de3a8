namespace IxdaRex
{
	internal sealed class ContextProviderDeviceStream
	{
		internal static AssemblyInvoker Value;
	}
}
