/*
 * Returns the runtime type handle of void, the return type of methods that return nothing.
 */
using System;

namespace IxdaRex
{
	internal sealed class DiskTypeDeviceStream
	{
		internal static System.RuntimeTypeHandle ReduceMethod()
		{
			return typeof(void).TypeHandle;
		}
	}
}
