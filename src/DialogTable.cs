/*
 * Subtracts the second TimeSpan from the first; for example, 5s minus 7s gives -2s, and overflow
 * throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DialogTable
	{
		internal static TimeSpan ReduceMethod(TimeSpan keywordsList, TimeSpan pathHandle)
		{
			return keywordsList - pathHandle;
		}
	}
}
