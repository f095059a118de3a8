/*
 * Holds one WpfScreenshot value in a static field that any code in the assembly can reach.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class AssemblyProviderComponentEventArgs
    {
        internal static WpfScreenshot nameID;
    }
}
