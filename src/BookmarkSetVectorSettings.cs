using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class BookmarkSetVectorSettings
    {
        /// <summary>
        /// Resets the SessionPersistenceMode awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<SessionPersistenceMode> wrapperCount)
        {
            wrapperCount = default(TaskAwaiter<SessionPersistenceMode>);
        }
    }

}
