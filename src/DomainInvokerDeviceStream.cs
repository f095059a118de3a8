/*
 * Returns a reflection FieldInfo array's length as nuint; a null array throws.
 */
using System;
using System.Reflection;

namespace IxdaRex
{
	internal sealed class DomainInvokerDeviceStream
	{
		internal static nuint ReduceMethod(FieldInfo[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
