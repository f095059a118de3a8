/*
 * Returns the object as an Exception, subclasses included, or null otherwise.
 */
using System;

namespace IxdaRex
{
	internal sealed class DeviceResolver
	{
		internal static Exception ReduceMethod(object keywordsList)
		{
			return keywordsList as Exception;
		}
	}
}
