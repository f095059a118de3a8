/*
 * Holds one static Tuple pairing an AddinFactory with a FileInvoker, which is null until assigned.
 */
using System;

namespace IxdaRex
{
    internal sealed class QueueConverter
    {
        internal static Tuple<AddinFactory, ClientCollection.FileInvoker> keywordsList;
    }
}
