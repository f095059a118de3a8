/*
 * Returns an int-keyed pair array's length as nuint; a null array throws NullReferenceException.
 */
using System;

namespace IxdaRex
{
	internal sealed class ComponentType
	{
		internal static nuint ReduceMethod(global::System.Collections.Generic.KeyValuePair<int, OptionsTable.DomainList>[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
