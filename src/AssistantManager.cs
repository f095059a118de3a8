/*
 * Casts an object to a WPF Menu, throwing InvalidCastException otherwise.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class AssistantManager
    {
        internal static Menu ReduceMethod(object keywordsList)
        {
            return (Menu)keywordsList;
        }
    }
}
