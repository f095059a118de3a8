/*
 * Holds one shared static MailKit ITransferProgress reference, null until assigned.
 */
namespace IxdaRex
{
    internal sealed class ClientSiteComponentEventArgs
    {
        internal static MailKit.ITransferProgress nameID;
    }
}
