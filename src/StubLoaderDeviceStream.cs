/*
 * Holds one static MailKit ITransferProgress, which is null until some code assigns it.
 */
using MailKit;

namespace IxdaRex
{
    internal sealed class StubLoaderDeviceStream
    {
        internal static ITransferProgress keywordsList;
    }
}
