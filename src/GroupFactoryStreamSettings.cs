/*
 * Casts an object to FileEditor, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class GroupFactoryStreamSettings
    {
        internal static FileEditor ClearTextFile(object currentWrapper) => (FileEditor)currentWrapper;
    }
}
