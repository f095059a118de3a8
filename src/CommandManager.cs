namespace IxdaRex
{
	internal sealed class CommandManager
	{
		internal static System.Windows.Controls.TextBlock Value;
	}
}
