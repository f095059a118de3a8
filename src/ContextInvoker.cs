/*
 * Clears a nullable BigInteger passed by reference, so HasValue becomes false.
 */
using System.Numerics;

namespace IxdaRex
{
	internal sealed class ContextInvoker
	{
		internal static void ReduceMethod(ref BigInteger? keywordsList)
		{
			keywordsList = default(BigInteger?);
		}
	}
}
