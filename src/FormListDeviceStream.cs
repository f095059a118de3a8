namespace IxdaRex
{
	internal sealed class FormListDeviceStream
	{
		internal static TextFileInvoker Value;
	}
}
