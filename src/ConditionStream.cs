namespace IxdaRex
{
	internal sealed class ConditionStream
	{
		internal static string Value;

		internal static string keywordsList;
	}
}
