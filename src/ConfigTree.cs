/*
 * Casts an object to EventHandler; null passes through, mismatched delegates throw.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConfigTree
	{
		internal static EventHandler ReduceMethod(object keywordsList)
		{
			return (EventHandler)keywordsList;
		}
	}
}
