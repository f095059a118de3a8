/*
 * Keeps one shared MailKit ITransferProgress in a static field, null until assigned.
 */
using MailKit;

namespace IxdaRex;

internal sealed class BookmarkResolverStreamSettings
{
  internal static ITransferProgress currentWrapper;
}
