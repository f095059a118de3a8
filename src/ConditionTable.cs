/*
 * Casts an object to SocketException. Null passes through as null, and any other non-matching type
 * throws InvalidCastException.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    internal sealed class ConditionTable {
        internal static System.Net.Sockets.SocketException DetachControl(object target) {
            return (System.Net.Sockets.SocketException)target;
        }
    }
}
