/*
 * Keeps one shared MailKit SmtpClient in a static field, null until assigned.
 */
using MailKit.Net.Smtp;

namespace IxdaRex;

internal sealed class DeviceLayoutStreamSettings
{
  internal static SmtpClient currentWrapper;
}
