/*
 * Allocates a ConditionLoader array of the given length.
 */
namespace IxdaRex
{
    internal sealed class ControlLayout
    {
        internal static ConditionLoader[] ClearTextFile(int currentWrapper) => new ConditionLoader[currentWrapper];
    }
}
