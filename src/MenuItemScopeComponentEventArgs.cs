/*
 * Resets the caller's awaiter for a ServerConnection task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class MenuItemScopeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ServerConnection> nameID)
        {
            nameID = new TaskAwaiter<ServerConnection>();
        }
    }
}
