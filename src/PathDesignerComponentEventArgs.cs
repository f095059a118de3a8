/*
 * Holds one shared static SessionModel reference, null until it is assigned.
 */
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex
{
    internal sealed class PathDesignerComponentEventArgs
    {
        internal static SessionModel nameID;
    }
}
