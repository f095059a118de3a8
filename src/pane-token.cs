/*
 * Callback taking an Action and a TimeSpan timeout that is TimeSpan.Zero when omitted.
 */
using System;

namespace IxdaRex
{
    public delegate void PaneToken(Action action, TimeSpan timeout = default);
}
