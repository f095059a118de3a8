/*
 * Casts an object to Actipro ThemedDataGrid, so a mismatched type throws InvalidCastException.
 */
using ActiproSoftware.Windows.Controls.DataGrid;

namespace IxdaRex;

internal sealed class TemplateAttributeStreamSettings
{
  internal static ThemedDataGrid ClearTextFile(object currentWrapper)
  {
    return (ThemedDataGrid)currentWrapper;
  }
}
