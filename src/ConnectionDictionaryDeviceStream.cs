/*
 * Widens a Jint ObjectInstance to JsValue and returns the same reference.
 */
using Jint.Native;
using Jint.Native.Object;

namespace IxdaRex
{
	internal sealed class ConnectionDictionaryDeviceStream
	{
		internal static JsValue ReduceMethod(ObjectInstance keywordsList)
		{
			return keywordsList;
		}
	}
}
