namespace IxdaRex
{
	internal sealed class AssistantStack
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			return typeof(ConditionList).TypeHandle;
		}
	}
}
