/*
 * Allocates a Jint JsValue array of the given length with every slot null.
 */
using Jint.Native;

namespace IxdaRex;

internal sealed class StreamStreamStreamSettings
{
  internal static JsValue[] ClearTextFile(int currentWrapper)
  {
    return new JsValue[currentWrapper];
  }
}
