/*
 * Returns the length of an array of string factories as nuint; null throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DeviceDesignerDeviceStream
	{
		internal static nuint ReduceMethod(Func<string>[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
