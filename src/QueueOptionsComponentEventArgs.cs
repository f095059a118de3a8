/*
 * Holds one shared static array of EncodingInfo entries, null until assigned.
 */
using System.Text;

namespace IxdaRex
{
    internal sealed class QueueOptionsComponentEventArgs
    {
        internal static EncodingInfo[] nameID;
    }
}
