/*
 * Casts an object to Action<AssistantDictionary>, throwing InvalidCastException on mismatch.
 */
using System;

namespace IxdaRex
{
    internal sealed class ClientEditor
    {
        internal static Action<AssistantDictionary> ReduceMethod(object keywordsList)
        {
            return (Action<AssistantDictionary>)keywordsList;
        }
    }
}
