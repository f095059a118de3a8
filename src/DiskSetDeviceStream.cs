/*
 * Returns the object as a WPF ListView, or null for other types.
 */
using System.Windows.Controls;


namespace IxdaRex
{
	internal sealed class DiskSetDeviceStream
	{
		internal static ListView ReduceMethod(object keywordsList)
		{
			return keywordsList as ListView;
		}
	}
}
