/*
 * Keeps one shared DeflateStream in a static field, null until assigned.
 */
using System.IO.Compression;

namespace IxdaRex;

internal sealed class BitmapService
{
  internal static DeflateStream currentWrapper;
}
