/*
 * Casts an object to Action<ControlHtmlElement, string>; another delegate type throws
 * InvalidCastException.
 */
using System;
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    internal sealed class ActivitySet
    {
        internal static Action<ControlHtmlElement, string> PublishIcon(object value)
        {
            return (Action<ControlHtmlElement, string>) value;
        }
    }
}
