/*
 * Returns the runtime type handle of the abstract System.IO.Stream class.
 */
using System;

namespace IxdaRex
{
	internal sealed class DockingPaneSite
	{
		internal static System.RuntimeTypeHandle ReduceMethod()
		{
			return typeof(System.IO.Stream).TypeHandle;
		}
	}
}
