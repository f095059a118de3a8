/*
 * Allocates a Point array of the given length; a negative length throws OverflowException.
 */
namespace IxdaRex
{
    internal sealed class DatabaseConverter
    {
        internal static System.Windows.Point[] ClearTextFile(int currentWrapper) => new System.Windows.Point[currentWrapper];
    }
}
