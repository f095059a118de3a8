/*
 * Allocates an array of (string, object) tuples of the given length, each entry at its default
 * value.
 */
namespace IxdaRex
{
    internal sealed class EmulatorFactoryStreamSettings
    {
        internal static (string, object)[] ClearTextFile(int currentWrapper) => new (string, object)[currentWrapper];
    }
}
