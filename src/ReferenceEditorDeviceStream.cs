/*
 * Converts an object to a WPF DataGridTextColumn with as, so other column kinds such as check box
 * or template columns give null.
 */
namespace IxdaRex
{
    internal sealed class ReferenceEditorDeviceStream
    {
        internal static System.Windows.Controls.DataGridTextColumn ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.Controls.DataGridTextColumn;
        }
    }
}
