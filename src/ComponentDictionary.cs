/*
 * Joins four strings in order; a null argument adds nothing, so "a", null, "b", "c" gives "abc".
 */
namespace IxdaRex
{
    internal sealed class ComponentDictionary
    {
        internal static string ReduceMethod(
            string keywordsList,
            string pathHandle,
            string userData,
            string versionLength)
        {
            return keywordsList + pathHandle + userData + versionLength;
        }
    }
}
