/*
 * Allocates an Assembly array of the requested length, with every element starting null.
 */
namespace IxdaRex
{
    internal sealed class DeploymentOptions
    {
        internal static System.Reflection.Assembly[] ClearTextFile(int currentWrapper) => new System.Reflection.Assembly[currentWrapper];
    }
}
