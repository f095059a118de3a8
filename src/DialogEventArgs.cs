/*
 * Returns true when the first DateTime is at or before the second, comparing ticks and ignoring
 * Kind.
 */
using System;

namespace IxdaRex
{
	internal sealed class DialogEventArgs
	{
		internal static bool ReduceMethod(DateTime keywordsList, DateTime pathHandle)
		{
			return keywordsList <= pathHandle;
		}
	}
}
