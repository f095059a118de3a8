/*
 * Allocates a jagged byte array whose given number of inner arrays all start null.
 */
namespace IxdaRex
{
    internal sealed class DriveOptions
    {
        internal static byte[][] ClearTextFile(int currentWrapper) => new byte[currentWrapper][];
    }
}
