/*
 * Keeps one shared Jint JsValue in a static field, null until assigned.
 */
using Jint.Native;

namespace IxdaRex;

internal sealed class BookmarkInvoker
{
  internal static JsValue currentWrapper;
}
