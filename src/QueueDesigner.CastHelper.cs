/*
 * Casts an object to an Action that takes a RangeControlHtmlElement and a float; an object of any
 * other type throws InvalidCastException.
 */
using System;
using Seldevel.ScriptedDOMPage;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class QueueDesigner
    {
        internal static Action<RangeControlHtmlElement, float> PublishIcon(object nameID)
        {
            return (Action<RangeControlHtmlElement, float>)nameID;
        }
    }
}
