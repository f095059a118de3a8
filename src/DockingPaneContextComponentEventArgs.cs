/*
 * Holds one shared static Task that yields a bool, null until assigned.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class DockingPaneContextComponentEventArgs
    {
        internal static Task<bool> nameID;
    }
}
