/*
 * Casts an object to a WPF CollectionContainer; mismatched types throw InvalidCastException.
 */
using System.Windows.Data;

namespace IxdaRex
{
	internal sealed class ControlDictionary
	{
		internal static CollectionContainer ReduceMethod(object keywordsList)
		{
			return (CollectionContainer)keywordsList;
		}
	}
}
