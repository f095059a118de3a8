/*
 * Allocates a Jint JsValue array of the given length, with each element at its default.
 */
using Jint.Native;

namespace IxdaRex
{
    internal sealed class SolutionDictionaryDeviceStream
    {
        internal static JsValue[] ReduceMethod(int keywordsList)
        {
            return new JsValue[keywordsList];
        }
    }
}
