/*
 * Returns the length of an array of int-to-WaitableMessageBase pairs as nuint; null throws.
 */
using System;
using Remoting;

namespace IxdaRex
{
	internal sealed class ContextSettings
	{
		internal static nuint ReduceMethod(global::System.Collections.Generic.KeyValuePair<int, WaitableMessageBase>[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
