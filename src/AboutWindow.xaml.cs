/*
 * Reports a ComboBoxItem array's length as nuint; a null array throws NullReferenceException.
 */
namespace IxdaRex
{
    internal sealed class PluginContextDeviceStream
    {
        internal static nuint ReduceMethod(System.Windows.Controls.ComboBoxItem[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
