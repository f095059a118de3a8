/*
 * Keeps one shared NGraphics IImage in a static field, null until assigned.
 */
using NGraphics;

namespace IxdaRex;

internal sealed class BitmapCollectionStreamSettings
{
  internal static IImage currentWrapper;
}
