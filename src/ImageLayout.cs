/*
 * Returns the runtime type handle of PaneHelper through typeof.
 */
namespace IxdaRex
{
    internal sealed class ImageLayout
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(PaneHelper).TypeHandle;
    }
}
