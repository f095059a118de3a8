/*
 * Holds one shared static sequence of SmtpAttachment items, null until assigned.
 */
using System.Collections.Generic;
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class TemplateServiceComponentEventArgs
    {
        internal static IEnumerable<SmtpAttachment> nameID;
    }
}
