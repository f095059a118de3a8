/*
 * Casts an object to an Action<string> delegate. A null input stays null, and an object of any
 * other type throws InvalidCastException.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using IxdaRex.WPF.Helpers;

namespace IxdaRex
{
    internal sealed class MenuStack
    {
        internal static Action<string> PublishIcon(object nameID)
        {
            return (Action<string>)nameID;
        }
    }
}
