namespace IxdaRex
{
	internal sealed class EditorStack
	{
		internal static AddinSet Value;
	}
}
