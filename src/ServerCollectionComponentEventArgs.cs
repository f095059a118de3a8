/*
 * Holds one shared static WPF Grid reference, null until it is assigned.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class ServerCollectionComponentEventArgs
    {
        internal static Grid nameID;
    }
}
