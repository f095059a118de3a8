/*
 * Returns the runtime type handle of OptionsHelper and does nothing else.
 */
using System;

namespace IxdaRex
{
	internal sealed class ContextScope
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(OptionsHelper).TypeHandle;
		}
	}
}
