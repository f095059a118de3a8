/*
 * Holds one shared FileStream reference in a static field that any code in the assembly can reach.
 */
namespace IxdaRex
{
    internal sealed class AddinInvokerComponentEventArgs
    {
        internal static System.IO.FileStream nameID;
    }
}
