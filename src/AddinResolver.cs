namespace IxdaRex
{
	internal sealed class AddinResolver
	{
		internal static MemoryProvider ClearTextFile(object currentWrapper)
		{
			return (MemoryProvider)currentWrapper;
		}
	}
}
