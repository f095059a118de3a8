/*
 * Holds one assembly-wide static MenuList slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class ProjectFactory
    {
        internal static MenuList keywordsList;
    }
}
