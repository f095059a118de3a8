/*
 * Resets a TaskAwaiter for a SessionPersistenceMode, imported from Seldevel.Persistence under an
 * alias, to its default value, so the variable no longer refers to the task it awaited.
 */
using System.Runtime.CompilerServices;
using SessionPersistenceMode = Seldevel.Persistence.SessionPersistenceMode;

namespace IxdaRex
{
    internal sealed class RegistryInfoDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<SessionPersistenceMode> keywordsList)
        {
            keywordsList = default(TaskAwaiter<SessionPersistenceMode>);
        }
    }
}
