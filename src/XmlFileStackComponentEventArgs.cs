/*
 * Resets the caller's awaiter for an OpenSquadResult task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class XmlFileStackComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<OpenSquadResult> nameID)
        {
            nameID = new TaskAwaiter<OpenSquadResult>();
        }
    }
}
