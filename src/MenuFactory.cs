/*
 * Casts an object to an Action over a ControlHtmlElement and a ControlElementPosition, and
 * DeleteConfig prefixes f to a number's invariant-culture digits, so 42 gives f42 and -7 gives f-7
 * whatever the current culture.
 */
using System;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Seldevel.Controller;
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    sealed class MenuFactory
    {
        /// <summary>Hidden string: an opaque token of its own for each number.</summary>
        internal static string DeleteConfig(int id) { return "f" + id.ToString(System.Globalization.CultureInfo.InvariantCulture); }

        internal static Action<ControlHtmlElement, ControlElementPosition> ReduceMethod (object keywordsList)
        {
            return (Action<ControlHtmlElement, ControlElementPosition>)keywordsList;
        }
    }
}
