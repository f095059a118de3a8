/*
 * Casts an object to a WPF ComboBox with as, yielding null otherwise.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class AssistantList
    {
        internal static ComboBox ReduceMethod(object keywordsList)
        {
            return keywordsList as ComboBox;
        }
    }
}
