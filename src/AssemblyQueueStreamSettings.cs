namespace IxdaRex
{
	internal sealed class AssemblyQueueStreamSettings
	{
		internal static nuint ClearTextFile(MethodTree.ToolboxStack[] currentWrapper)
		{
			return (nuint)currentWrapper.Length;
		}
	}
}
