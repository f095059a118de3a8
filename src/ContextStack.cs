/*
 * Returns true when the two Uri values differ under Uri's inequality operator.
 */
using System;

namespace IxdaRex
{
	internal sealed class ContextStack
	{
		internal static bool ReduceMethod(Uri keywordsList, Uri pathHandle)
		{
			return keywordsList != pathHandle;
		}
	}
}
