/*
 * Returns true when the first DateTime is earlier, comparing ticks and ignoring Kind.
 */
using System;

namespace IxdaRex
{
	internal sealed class DiskSerializer
	{
		internal static bool ReduceMethod(DateTime keywordsList, DateTime pathHandle)
		{
			return keywordsList < pathHandle;
		}
	}
}
