/*
 * Casts to EventHandler<Exception>; null passes through, and other types throw
 * InvalidCastException.
 */
using System;

namespace IxdaRex
{
    internal sealed class ComponentInfo
    {
        internal static EventHandler<Exception> HideFile(object queryPosition) => (EventHandler<Exception>) queryPosition;
    }
}
