/*
 * Casts an object to ICommand, throwing InvalidCastException when it is not implemented.
 */
using System.Windows.Input;

namespace IxdaRex
{
    internal sealed class BookmarkQueue
    {
        internal static ICommand ReduceMethod(object keywordsList)
        {
            return (ICommand)keywordsList;
        }
    }
}
