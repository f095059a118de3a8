using System;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Seldevel.Controller;
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    sealed class MenuFactory
    {
        internal static Action<ControlHtmlElement, ControlElementPosition> ReduceMethod (object keywordsList)
        {
            // Needs this exact Action type, so the size variant does not match and throws
            // InvalidCastException.
            return (Action<ControlHtmlElement, ControlElementPosition>)keywordsList;
        }
    }
}
