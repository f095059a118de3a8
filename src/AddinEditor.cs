namespace IxdaRex
{
	internal sealed class AddinEditor
	{
		internal static PathSite ClearTextFile(object currentWrapper)
		{
			return (PathSite)currentWrapper;
		}
	}
}
