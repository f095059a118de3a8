/*
 * Resets the caller's TaskAwaiter of TcpClient, passed by reference, to its default value.
 */
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class OptionsEventArgsVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<TcpClient> wrapperCount) {
            wrapperCount = default(TaskAwaiter<TcpClient>);
        }
    }
}
