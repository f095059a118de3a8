namespace IxdaRex
{
	internal sealed class ClientDesignerStreamSettings
	{
		internal static DeviceStream[] ClearTextFile(int currentWrapper)
		{
			return new DeviceStream[currentWrapper];
		}
	}
}
