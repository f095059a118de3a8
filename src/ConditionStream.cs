namespace IxdaRex
{
	/// <summary>
	/// Holds a shared static string, null until assigned.
	/// </summary>
	internal sealed class ConditionStream
	{
		internal static string keywordsList;
	}
}
