/*
 * Allocates an object array of the given length, all slots null.
 */
using System.Runtime;
using System.Xml.Serialization;

namespace IxdaRex
{
    sealed class MemoryTable
    {
        internal static object[] ReduceMethod (int keywordsList)
        {
            return new object[keywordsList];
        }
    }
}
