/*
 * Concatenates two strings with null counting as empty, so "a" plus null gives "a".
 */
namespace IxdaRex
{
    internal sealed class PackageConverter
    {
        internal static string ReduceMethod(string keywordsList, string pathHandle)
        {
            return keywordsList + pathHandle;
        }
    }
}
