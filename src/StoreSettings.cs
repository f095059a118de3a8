/*
 * Casts an object to an Action that takes an ICollectorStatusEventArgs and a ConditionAttribute; a
 * null input returns null, and a delegate with other parameter types throws.
 */
using System;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class StoreSettings
    {
        internal static Action<ICollectorStatusEventArgs, ConditionAttribute> ReduceMethod(object keywordsList)
        {
            return (Action<ICollectorStatusEventArgs, ConditionAttribute>)keywordsList;
        }
    }
}
