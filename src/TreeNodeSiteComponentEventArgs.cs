/*
 * Returns the length of the SentinelSessionSyncState array as nuint; the cast cannot change the
 * value, because array lengths are never negative.
 */
using IxdaRex.WPF;
using System;
using ActiproSoftware.Windows.Media.Imaging;
using ActiproSoftware.Windows.Controls.Core;
using System.Windows;

namespace IxdaRex
{
    internal sealed class TreeNodeSiteComponentEventArgs
    {
        internal static nuint PublishIcon(MagHubShared.SessionSyncState.SentinelSessionSyncState[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
