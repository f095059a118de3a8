/*
 * Returns the object as an Enumeration, or null for other types.
 */
using Seldevel.Utils;

namespace IxdaRex
{
	internal sealed class DeviceFactory
	{
		internal static Enumeration ReduceMethod(object keywordsList)
		{
			return keywordsList as Enumeration;
		}
	}
}
