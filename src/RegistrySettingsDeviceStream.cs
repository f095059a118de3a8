/*
 * Holds one static WPF Grid, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class RegistrySettingsDeviceStream
    {
        internal static System.Windows.Controls.Grid keywordsList;
    }
}
