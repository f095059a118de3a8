/*
 * Allocates an ISessionSnapshot array of the given length; all slots start null, and a negative
 * length throws.
 */
namespace IxdaRex
{
    internal sealed class ResourceEditor
    {
        internal static Seldevel.Persistence.ISessionSnapshot[] ReduceMethod(int keywordsList)
        {
            return new Seldevel.Persistence.ISessionSnapshot[keywordsList];
        }
    }
}
