/*
 * Returns the runtime type handle of TemplateTree and does nothing else.
 */
using System;

namespace IxdaRex
{
	internal sealed class DockingPaneContext
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(TemplateTree).TypeHandle;
		}
	}
}
