/*
 * Resets the caller's awaiter for a CreateNewSessionResultMessage task to default; the task and
 * its result are left untouched.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class MenuSetPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<CreateNewSessionResultMessage> queryPosition) => queryPosition = default;
    }
}
