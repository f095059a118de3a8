/*
 * Casts an object to an Action that takes a Seldevel.Controller IConfigurationChangedArgs; a null
 * input returns null, and delegates of other types throw.
 */
using System;

namespace IxdaRex
{
    internal sealed class StoreToken
    {
        internal static Action<Seldevel.Controller.IConfigurationChangedArgs> ReduceMethod(object keywordsList)
        {
            return (Action<Seldevel.Controller.IConfigurationChangedArgs>)keywordsList;
        }
    }
}
