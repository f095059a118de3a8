/*
 * Keeps one shared SyntaxEditor value that every caller reads and writes.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace IxdaRex;

internal sealed class ConfigStackStreamSettings
{
  internal static SyntaxEditor currentWrapper;
}
