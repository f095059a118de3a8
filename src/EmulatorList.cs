/*
 * Casts an object to a WPF Image control; other types raise InvalidCastException, null passes
 * through.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class EmulatorList
    {
        internal static System.Windows.Controls.Image ReduceMethod (object keywordsList)
        {
            return (System.Windows.Controls.Image)keywordsList;
        }
    }
}
