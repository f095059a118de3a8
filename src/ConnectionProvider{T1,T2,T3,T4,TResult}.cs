/*
 * Declares a four-argument function delegate whose last argument is passed by reference.
 */
namespace IxdaRex
{
    internal delegate TResult ConnectionProvider<T1, T2, T3, T4, TResult>
        (
        T1 p0,
        T2 p1,
        T3 p2,
        ref T4 p3);
}
