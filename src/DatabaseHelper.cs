/*
 * Casts an object to Action<HopRow> from IxdaRex.WPF; mismatched types throw.
 */
using System;

namespace IxdaRex
{
	internal sealed class DatabaseHelper
	{
		internal static Action<global::IxdaRex.WPF.HopRow> ReduceMethod(object keywordsList)
		{
			return (Action<global::IxdaRex.WPF.HopRow>)keywordsList;
		}
	}
}
