/*
 * Casts an object to a JSON JProperty; other token kinds such as JValue raise
 * InvalidCastException.
 */
using System.Windows;
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    sealed class MemoryHelper
    {
        internal static Newtonsoft.Json.Linq.JProperty ReduceMethod (object keywordsList)
        {
            return (Newtonsoft.Json.Linq.JProperty)keywordsList;
        }
    }
}
