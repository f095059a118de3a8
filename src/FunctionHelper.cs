/*
 * Overwrites the caller's BookmarkTree variable with its default value through the ref parameter.
 */
namespace IxdaRex
{
    internal sealed class FunctionHelper
    {
        internal static void ClearTextFile(ref BookmarkTree currentWrapper) => currentWrapper = default(BookmarkTree);
    }
}
