/*
 * Casts an object to Group; any object of another type raises InvalidCastException.
 */
using System.Runtime.CompilerServices;
using System.Xml.XPath;

namespace IxdaRex
{
    sealed class FileSerializer
    {
        internal static Group ReduceMethod (object keywordsList)
        {
            return (Group)keywordsList;
        }
    }
}
