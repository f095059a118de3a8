/*
 * Returns the runtime type handle of System.Enum and does nothing else.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConfigInfo
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(Enum).TypeHandle;
		}
	}
}
