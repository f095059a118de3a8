/*
 * Returns the runtime type handle of AlertTemplateDataSource and does nothing else.
 */
using System;
using Seldevel.Alerts;

namespace IxdaRex
{
	internal sealed class DialogDesigner
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(AlertTemplateDataSource).TypeHandle;
		}
	}
}
