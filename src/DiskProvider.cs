/*
 * Returns the runtime type handle of the non-generic IList interface.
 */
using System;
using System.Collections;

namespace IxdaRex
{
	internal sealed class DiskProvider
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(IList).TypeHandle;
		}
	}
}
