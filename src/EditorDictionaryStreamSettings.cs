/*
 * Returns the length of an ISquad array as nuint; a null array throws.
 */
using Seldevel.Persistence;

namespace IxdaRex
{
    internal sealed class EditorDictionaryStreamSettings
    {
        internal static nuint ClearTextFile(ISquad[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
