/*
 * Delegate taking three values and a ref state it may modify, returning Id.
 */
namespace IxdaRex {
    internal delegate Id DatabaseLayout<T, Tk, TV, WR_OP, Id>(T first, Tk second, TV third, ref WR_OP state);
}
