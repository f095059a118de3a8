/*
 * Returns a FileInfo array's length as nuint; a null array throws.
 */
using System.IO;

namespace IxdaRex
{
    internal sealed class ActivityType
    {
        internal static nuint ReduceMethod(FileInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
