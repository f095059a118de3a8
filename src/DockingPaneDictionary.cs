/*
 * Returns the object as a ServiceNotFoundException, or null for other types.
 */
using Remoting;

namespace IxdaRex
{
	internal sealed class DockingPaneDictionary
	{
		internal static ServiceNotFoundException ReduceMethod(object keywordsList)
		{
			return keywordsList as ServiceNotFoundException;
		}
	}
}
