/*
 * Holds one shared static SendEmail reference, null until it is assigned.
 */
using Seldevel.Alerts.Actions;

namespace IxdaRex
{
    internal sealed class XmlFileTokenComponentEventArgs
    {
        internal static SendEmail nameID;
    }
}
