/*
 * Casts an object to a parameterless Action; mismatched delegates throw InvalidCastException.
 */
using System;

namespace IxdaRex
{
	internal sealed class DiskDesigner
	{
		internal static Action ReduceMethod(object keywordsList)
		{
			return (Action)keywordsList;
		}
	}
}
