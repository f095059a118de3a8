namespace IxdaRex
{
	internal sealed class FileInfo
	{
		internal static MenuItemToken Value;
	}
}
