/*
 * Returns the runtime type handle of the non-generic Task class.
 */
using System;
using System.Threading.Tasks;

namespace IxdaRex
{
	internal sealed class DomainSettings
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(Task).TypeHandle;
		}
	}
}
