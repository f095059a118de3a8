/*
 * Casts an object to PropertyChangedEventHandler; a null input returns null, and any other type
 * throws.
 */
using System.ComponentModel;

namespace IxdaRex
{
    internal sealed class Process
    {
        internal static PropertyChangedEventHandler ReduceMethod(object keywordsList)
        {
            return (PropertyChangedEventHandler)keywordsList;
        }
    }
}
