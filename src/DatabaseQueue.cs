/*
 * Casts an object to EventHandler<TextFileToken>; mismatched delegates throw InvalidCastException.
 */
using System;

namespace IxdaRex
{
	internal sealed class DatabaseQueue
	{
		internal static EventHandler<TextFileToken> ReduceMethod(object keywordsList)
		{
			return (EventHandler<TextFileToken>)keywordsList;
		}
	}
}
