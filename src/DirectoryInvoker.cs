/*
 * Allocates an IRouteHostStat array of the given length, with all elements null.
 */
using Seldevel.Model;

namespace IxdaRex
{
	internal sealed class DirectoryInvoker
	{
		internal static IRouteHostStat[] ReduceMethod(int keywordsList)
		{
			return new IRouteHostStat[keywordsList];
		}
	}
}
