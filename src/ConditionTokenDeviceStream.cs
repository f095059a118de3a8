/*
 * Overwrites a TaskAwaiter<ILicense> passed by reference with its default, which is bound to no
 * task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Licensing;

namespace IxdaRex
{
	internal sealed class ConditionTokenDeviceStream
	{
		internal static void ReduceMethod(ref TaskAwaiter<ILicense> keywordsList)
		{
			keywordsList = default(TaskAwaiter<ILicense>);
		}
	}
}
