/*
 * Casts an object to Action<string>, throwing InvalidCastException for any other delegate type.
 */
using Seldevel.Controller;
using System;

namespace IxdaRex
{
    internal sealed class AspectInvoker
    {
        internal static Action<string> ReduceMethod(object keywordsList)
        {
            return (Action<string>)keywordsList;
        }
    }
}
