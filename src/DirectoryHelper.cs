/*
 * Casts an object to DBNull with as, so non-DBNull values return null.
 */
namespace IxdaRex
{
    internal sealed class DirectoryHelper
    {
        internal static System.DBNull ClearTextFile(object currentWrapper) => currentWrapper as System.DBNull;
    }
}
