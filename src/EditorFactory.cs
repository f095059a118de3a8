/*
 * Views an object as a WPF TextBox, giving null for null or a different type, including controls
 * that only contain a TextBox.
 */
using System.Xml.Serialization;
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    sealed class EditorFactory
    {
        internal static System.Windows.Controls.TextBox ReduceMethod (object keywordsList)
        {
            return keywordsList as System.Windows.Controls.TextBox;
        }
    }
}
