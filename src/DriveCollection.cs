/*
 * Returns the object as an ObjectDisposedException, or null otherwise.
 */
using System;

namespace IxdaRex
{
	internal sealed class DriveCollection
	{
		internal static System.ObjectDisposedException ReduceMethod(object keywordsList)
		{
			return keywordsList as System.ObjectDisposedException;
		}
	}
}
