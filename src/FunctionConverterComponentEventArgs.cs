/*
 * Holds one shared static MailKit SmtpClient, null until it is assigned.
 */
using MailKit.Net.Smtp;

namespace IxdaRex
{
    internal sealed class FunctionConverterComponentEventArgs
    {
        internal static SmtpClient nameID;
    }
}
