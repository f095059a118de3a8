/*
 * Casts an object to EventHandler<ActionResolver>; mismatched delegates throw
 * InvalidCastException.
 */
using System;

namespace IxdaRex
{
	internal sealed class DatabaseLayout
	{
		internal static EventHandler<ActionResolver> ReduceMethod(object keywordsList)
		{
			return (EventHandler<ActionResolver>)keywordsList;
		}
	}
}
