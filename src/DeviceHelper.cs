/*
 * Casts an object to a WPF ContentControl; incompatible types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex
{
	internal sealed class DeviceHelper
	{
		internal static ContentControl ReduceMethod(object keywordsList)
		{
			return (ContentControl)keywordsList;
		}
	}
}
