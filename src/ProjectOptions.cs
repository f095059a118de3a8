/*
 * Casts an object to an Action that takes a StreamConnectionResult; a null input returns null, and
 * other delegate types throw.
 */
using System;

namespace IxdaRex
{
    internal sealed class ProjectOptions
    {
        internal static Action<MagHubShared.StreamConnectionResult> ReduceMethod(object keywordsList)
        {
            return (System.Action<MagHubShared.StreamConnectionResult>)keywordsList;
        }
    }
}
