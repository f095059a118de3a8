/*
 * Resets the caller's TaskAwaiter<SessionPersistenceMode> in place through ref by assigning its
 * default value, so it no longer refers to its task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex;

internal sealed class ViewInvokerStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<SessionPersistenceMode> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<SessionPersistenceMode>);
  }
}
