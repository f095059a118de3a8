/*
 * Casts an object to an EventHandler of ClientLayout; delegates of other types, even with the same
 * signature, raise InvalidCastException.
 */
using System;

namespace IxdaRex
{
    sealed class DriveTable
    {
        internal static EventHandler<ClientLayout> ReduceMethod (object keywordsList)
        {
            return (EventHandler<ClientLayout>)keywordsList;
        }
    }
}
