/*
 * Keeps one assembly-wide static byte array, which stays null until code assigns it.
 */
namespace IxdaRex {


    internal sealed class ToolboxTable
    {
        internal static byte[] wrapperCount;
    }
}
