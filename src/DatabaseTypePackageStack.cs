/*
 * Uses as, so anything that is not an EditorProvider yields null.
 */
namespace IxdaRex
{
    internal sealed class DatabaseTypePackageStack
    {
        internal static EditorProvider HideFile(object queryPosition) => queryPosition as EditorProvider;
    }
}
