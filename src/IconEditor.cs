/*
 * Casts an object to a WPF TreeView; null passes through, while any other control, including a
 * TreeViewItem, raises InvalidCastException.
 */
using System.Net.Http;
using MagHubShared.Messaging.Messages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Settings;
using Remoting;

namespace IxdaRex
{
    sealed class IconEditor
    {
        internal static System.Windows.Controls.TreeView ReduceMethod (object keywordsList)
        {
            return (System.Windows.Controls.TreeView)keywordsList;
        }
    }
}
