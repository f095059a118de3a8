/*
 * Casts an object to a FileSystemAccessRule; other access rule kinds raise InvalidCastException.
 */
using System.Security.AccessControl;

namespace IxdaRex
{
    sealed class MemoryToken
    {
        internal static FileSystemAccessRule ReduceMethod (object keywordsList)
        {
            return (FileSystemAccessRule)keywordsList;
        }
    }
}
