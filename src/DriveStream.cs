/*
 * Casts an object to Action<ControlHtmlElement>; another delegate type throws
 * InvalidCastException.
 */
using System;
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    internal sealed class DriveStream
    {
        internal static Action<ControlHtmlElement> PublishIcon(object value)
        {
            return (Action<ControlHtmlElement>) value;
        }
    }
}
