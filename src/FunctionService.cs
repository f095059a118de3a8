/*
 * Views an object as a FileTable, giving null for null or other types.
 */
using System.Net.Mail;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class FunctionService
    {
        internal static FileTable ReduceMethod (object keywordsList)
        {
            return keywordsList as FileTable;
        }
    }
}
