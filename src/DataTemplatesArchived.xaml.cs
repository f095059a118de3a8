/*
 * Casts an object to a SessionPersistenceMode handler and orders two Version values.
 */
using System;

namespace IxdaRex
{
    internal sealed class NetworkDictionary
    {
        internal static System.Action<Seldevel.Persistence.SessionPersistenceMode> ReduceMethod(object keywordsList)
        {
            return (System.Action<Seldevel.Persistence.SessionPersistenceMode>)keywordsList;
        }
    }
    internal sealed class NetworkService
    {
        internal static bool ReduceMethod(Version keywordsList, Version pathHandle)
        {
            // Unset parts rank below zero, so Version 1.2 is less than 1.2.0.
            return keywordsList < pathHandle;
        }
    }
}
