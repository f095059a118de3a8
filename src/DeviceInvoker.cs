/*
 * Returns the object as a WPF ListCollectionView, or null otherwise.
 */
using System.Windows.Data;

namespace IxdaRex
{
	internal sealed class DeviceInvoker
	{
		internal static ListCollectionView ReduceMethod(object keywordsList)
		{
			return keywordsList as ListCollectionView;
		}
	}
}
