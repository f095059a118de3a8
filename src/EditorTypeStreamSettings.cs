/*
 * Keeps one shared MagHubClientSettings value that every caller reads and writes.
 */
using Seldevel.Controller;

namespace IxdaRex;

internal sealed class EditorTypeStreamSettings
{
  internal static MagHubClientSettings currentWrapper;
}
