/*
 * Returns the runtime type handle of RouteMessageData, taken from the Type that typeof produces.
 */
using System;
using Microsoft.Win32;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Controller;

namespace IxdaRex
{
    sealed class IconType
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(RouteMessageData).TypeHandle;
        }
    }
}
