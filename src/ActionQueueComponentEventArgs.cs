/*
 * Holds one Squad value in a static field that any code in the assembly can reach.
 */
using System.Windows.Controls;
using System.Xml.Serialization;
using Seldevel.Persistence;

namespace IxdaRex
{
    internal sealed class ActionQueueComponentEventArgs
    {
        internal static Squad nameID;
    }
}
