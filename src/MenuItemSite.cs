/*
 * Casts an object to an EventHandler of Exception; other delegate types raise InvalidCastException
 * even with matching parameters.
 */
using System;
using System.CodeDom.Compiler;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    sealed class MenuItemSite
    {
        internal static EventHandler<System.Exception> ReduceMethod (object keywordsList)
        {
            return (EventHandler<System.Exception>)keywordsList;
        }
    }
}
