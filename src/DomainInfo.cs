/*
 * Casts an object to SummaryWindow, throwing InvalidCastException on incompatible types.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
	internal sealed class DomainInfo
	{
		internal static SummaryWindow ReduceMethod(object keywordsList)
		{
			return (SummaryWindow)keywordsList;
		}
	}
}
