/*
 * Resets the caller's TaskAwaiter of ServerConnection, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex {
    internal sealed class MenuItemLoaderVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<ServerConnection> wrapperCount) {
            wrapperCount = default(TaskAwaiter<ServerConnection>);
        }
    }
}
