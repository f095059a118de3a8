/*
 * Returns the runtime type handle of ImageEventArgs, obtained from the Type that typeof yields;
 * Type.GetTypeFromHandle turns the handle back into that Type.
 */
using System;
using System.CodeDom;
using System.Net.Sockets;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MagHubShared.Messaging.Messages.SentinelMessages;
using ActiproSoftware.Windows.Media;
using Newtonsoft.Json.Linq;
using Remoting;
using Seldevel.Common;
using Seldevel.Events;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class MenuItemCollection
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(ImageEventArgs).TypeHandle;
        }
    }
}
