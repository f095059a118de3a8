using System.Runtime.CompilerServices;

namespace IxdaRex
{
	internal sealed class ConditionAttributeStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<IconHelper> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<IconHelper>);
		}
	}
}
