/*
 * Casts an object to an Action over a ControlHtmlElement and a ControlElementSize; other delegate
 * types raise InvalidCastException.
 */
using System;
using System.Windows;
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    sealed class LineDictionary
    {
        internal static Action<ControlHtmlElement, ControlElementSize> ReduceMethod (object keywordsList)
        {
            return (Action<ControlHtmlElement, ControlElementSize>)keywordsList;
        }
    }
}
