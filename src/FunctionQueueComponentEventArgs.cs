/*
 * Holds one shared static TemplateVariableNode enumerator, a type brought in by the SendEmail
 * static import.
 */
using System.Collections.Generic;
using static Seldevel.Alerts.Actions.SendEmail;

namespace IxdaRex
{
    internal sealed class FunctionQueueComponentEventArgs
    {
        internal static IEnumerator<TemplateVariableNode> nameID;
    }
}
