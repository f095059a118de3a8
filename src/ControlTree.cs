/*
 * Casts an object to an Action over StreamConnectionResult and PcitureEditor; mismatched delegates
 * throw InvalidCastException.
 */
using System;
using MagHubShared;

namespace IxdaRex
{
	internal sealed class ControlTree
	{
		internal static Action<StreamConnectionResult, PcitureEditor> ReduceMethod(object keywordsList)
		{
			return (Action<StreamConnectionResult, PcitureEditor>)keywordsList;
		}
	}
}
