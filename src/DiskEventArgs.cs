/*
 * Casts an object to IPEndPoint, throwing InvalidCastException for other endpoint types.
 */
using System.Net;

namespace IxdaRex
{
	internal sealed class DiskEventArgs
	{
		internal static IPEndPoint ReduceMethod(object keywordsList)
		{
			return (IPEndPoint)keywordsList;
		}
	}
}
