/*
 * Casts an object to a WPF shape Path; null passes through, while any other type raises
 * InvalidCastException.
 */
using System.Runtime;
using System.Xml.Serialization;

namespace IxdaRex
{
    sealed class DriveList
    {
        internal static System.Windows.Shapes.Path ReduceMethod (object keywordsList)
        {
            return (System.Windows.Shapes.Path)keywordsList;
        }
    }
}
