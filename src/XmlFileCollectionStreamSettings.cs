/*
 * Casts an object to Actipro SyntaxEditor; null passes through, and another type throws
 * InvalidCastException.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace IxdaRex;

internal sealed class XmlFileCollectionStreamSettings
{
  internal static SyntaxEditor ClearTextFile(object currentWrapper)
  {
    return (SyntaxEditor)currentWrapper;
  }
}
