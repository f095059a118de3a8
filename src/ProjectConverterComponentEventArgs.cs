/*
 * Casts an object to EventHandler<CancelEventArgs>. A null input stays null, and an object of any
 * other type throws InvalidCastException.
 */
using System;
using System.ComponentModel;

namespace IxdaRex
{
    internal sealed class ProjectConverterComponentEventArgs
    {
        internal static EventHandler<CancelEventArgs> PublishIcon(object nameID)
        {
            return (EventHandler<CancelEventArgs>)nameID;
        }
    }
}
