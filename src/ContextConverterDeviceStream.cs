/*
 * Returns the object as a Uri, or null for any other type.
 */
using System;

namespace IxdaRex
{
	internal sealed class ContextConverterDeviceStream
	{
		internal static Uri ReduceMethod(object keywordsList)
		{
			return keywordsList as Uri;
		}
	}
}
