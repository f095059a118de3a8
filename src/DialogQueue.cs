/*
 * Allocates a StackTrace array of the given length, with all elements null.
 */
using System.Diagnostics;

namespace IxdaRex
{
	internal sealed class DialogQueue
	{
		internal static StackTrace[] ReduceMethod(int keywordsList)
		{
			return new StackTrace[keywordsList];
		}
	}
}
