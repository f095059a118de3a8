/*
 * Resets a List<ICollector> enumerator passed by reference to its default, which is tied to no
 * list.
 */
using System.Collections.Generic;
using Seldevel.Controller;

namespace IxdaRex
{
	internal sealed class DeploymentInvokerDeviceStream
	{
		internal static void ReduceMethod(ref List<ICollector>.Enumerator keywordsList)
		{
			keywordsList = default(List<ICollector>.Enumerator);
		}
	}
}
