/*
 * Casts an object to a StackTrace array; other array types throw InvalidCastException.
 */
using System.Diagnostics;


namespace IxdaRex
{
	internal sealed class DomainSite
	{
		internal static StackTrace[] ReduceMethod(object keywordsList)
		{
			return (StackTrace[])keywordsList;
		}
	}
}
