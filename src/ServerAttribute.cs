/*
 * Computes number % modNumber on BigInteger. The result takes the dividend's sign (-7 % 3 gives
 * -1), and a zero modulus throws DivideByZeroException.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    internal sealed class ServerAttribute {
        internal static System.Numerics.BigInteger DetachControl(System.Numerics.BigInteger number, System.Numerics.BigInteger modNumber) {
            return number % modNumber;
        }
    }
}
