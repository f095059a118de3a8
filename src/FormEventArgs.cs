/*
 * Casts an object to an Action taking a Remoting Message; other delegate types raise
 * InvalidCastException.
 */
using System;

namespace IxdaRex
{
    sealed class FormEventArgs
    {
        internal static Action<Remoting.Message> ReduceMethod (object keywordsList)
        {
            return (Action<Remoting.Message>)keywordsList;
        }
    }
}
