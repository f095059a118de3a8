/*
 * Casts an object to Action<PcitureEditor>; null passes through, mismatches throw.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConditionSite
	{
		internal static Action<PcitureEditor> ReduceMethod(object keywordsList)
		{
			return (Action<PcitureEditor>)keywordsList;
		}
	}
}
