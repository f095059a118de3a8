/*
 * Returns the runtime type handle of AlertTemplateIgnoreAttribute and does nothing else.
 */
using System;
using Seldevel.Alerts;

namespace IxdaRex
{
	internal sealed class DirectoryEditorDeviceStream
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(AlertTemplateIgnoreAttribute).TypeHandle;
		}
	}
}
