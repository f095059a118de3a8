/*
 * Casts an object to a Remoting Message, raising InvalidCastException for any other type.
 */
using System.Linq.Expressions;
using System.Windows;
using Remoting;

namespace IxdaRex
{
    sealed class GroupFactory
    {
        internal static Message ReduceMethod (object keywordsList)
        {
            return (Message)keywordsList;
        }
    }
}
