namespace IxdaRex
{
	internal sealed class MemoryContextDeviceStream
	{
		internal static TreeNodeFactory Value;
	}
}
