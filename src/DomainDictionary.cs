/*
 * Returns a WPF Adorner array's length as nuint; a null array throws.
 */
using System;
using System.Windows.Documents;

namespace IxdaRex
{
	internal sealed class DomainDictionary
	{
		internal static nuint ReduceMethod(Adorner[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
