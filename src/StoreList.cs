/*
 * Casts an object to an Action that takes a MenuSerializer; a null input returns null.
 */
using System;

namespace IxdaRex
{
    internal sealed class StoreList
    {
        internal static Action<MenuSerializer> ReduceMethod(object keywordsList)
        {
            return (Action<MenuSerializer>)keywordsList;
        }
    }
}
