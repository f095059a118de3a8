/*
 * Holds one assembly-wide static Group slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class TextFileConverter
    {
        internal static Group keywordsList;
    }
}
