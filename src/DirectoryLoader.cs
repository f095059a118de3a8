/*
 * Subtracts two DateTimes by ticks, ignoring Kind; for example, 10:00 minus 09:30 gives 30
 * minutes.
 */
using System;

namespace IxdaRex
{
	internal sealed class DirectoryLoader
	{
		internal static TimeSpan ReduceMethod(DateTime keywordsList, DateTime pathHandle)
		{
			return keywordsList - pathHandle;
		}
	}
}
