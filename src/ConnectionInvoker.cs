namespace IxdaRex
{
	internal sealed class ConnectionInvoker
	{
		internal static System.Windows.Media.ImageSource Value;
	}
}
