/*
 * Allocates a GroupManager array of the requested length.
 */
namespace IxdaRex
{
    internal sealed class FunctionInfoStreamSettings
    {
        internal static GroupManager[] ClearTextFile(int currentWrapper) => new GroupManager[currentWrapper];
    }
}
