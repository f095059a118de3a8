/*
 * Returns the runtime type handle of ImageType and does nothing else.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConditionContextDeviceStream
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(ImageType).TypeHandle;
		}
	}
}
