/*
 * Casts an object to MemoryLoader, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DirectoryProviderDeviceStream
	{
		internal static MemoryLoader ReduceMethod(object keywordsList)
		{
			return (MemoryLoader)keywordsList;
		}
	}
}
