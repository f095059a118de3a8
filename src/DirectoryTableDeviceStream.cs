/*
 * Resets a byte ArraySegment passed by reference to its default, which has no backing array.
 */
using System;

namespace IxdaRex
{
	internal sealed class DirectoryTableDeviceStream
	{
		internal static void ReduceMethod(ref ArraySegment<byte> keywordsList)
		{
			keywordsList = default(ArraySegment<byte>);
		}
	}
}
