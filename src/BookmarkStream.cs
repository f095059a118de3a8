namespace IxdaRex
{
	internal sealed class BookmarkStream
	{
		internal static IconHelper ClearTextFile(object currentWrapper)
		{
			return (IconHelper)currentWrapper;
		}
	}
}
