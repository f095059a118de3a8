/*
 * Views an object as a TreeNodeFactory, giving null instead of throwing when the object is null or
 * of another type.
 */
using System.Runtime.CompilerServices;
using System.Timers;
using Seldevel.Events;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    sealed class Function
    {
        internal static TreeNodeFactory ReduceMethod (object keywordsList)
        {
            return keywordsList as TreeNodeFactory;
        }
    }
}
