/*
 * Casts an object to FileSystemAccessRule, throwing InvalidCastException for any other non-null
 * type.
 */
using System.Security.AccessControl;

namespace IxdaRex
{
    internal sealed class DirectoryContext
    {
        internal static FileSystemAccessRule ClearTextFile(object currentWrapper) => (FileSystemAccessRule)currentWrapper;
    }
}
