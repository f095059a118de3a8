/*
 * Returns a bool array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DeviceEventArgsDeviceStream
	{
		internal static nuint ReduceMethod(bool[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
