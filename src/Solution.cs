/*
 * Keeps one assembly-wide static GroupStream reference, which stays null until code assigns it.
 */
namespace IxdaRex {


    internal sealed class Solution
    {
        internal static GroupStream wrapperCount;
    }
}
