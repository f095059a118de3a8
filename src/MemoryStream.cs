/*
 * Casts an object to a WPF Grid; other types raise InvalidCastException, null passes through.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class MemoryStream
    {
        internal static Grid ReduceMethod (object keywordsList)
        {
            return (Grid)keywordsList;
        }
    }
}
