/*
 * Returns the runtime type handle of SolutionOptions and does nothing else.
 */
using System;

namespace IxdaRex
{
	internal sealed class DomainResolver
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(SolutionOptions).TypeHandle;
		}
	}
}
