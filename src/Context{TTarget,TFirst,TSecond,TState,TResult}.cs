/*
 * Delegate type taking a target, two arguments and by-reference state.
 */
namespace IxdaRex
{
    internal delegate TResult Context<TTarget, TFirst, TSecond, TState, TResult>(TTarget target, TFirst first, TSecond second, ref TState state);
}
