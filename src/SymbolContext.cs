/*
 * Adds a name submenu and an IP submenu to the top of a supplied context menu and carries out
 * their copy, rename and re-resolve commands for a hop row. The row is never stored: getRow is
 * called anew in each handler, so every action works on whichever row is current at that moment.
 * OnMenuOpened adjusts headers and visibility on each opening, and BatchBuildPage can cancel the
 * opening outright. A rename is passed on to listeners of CopyPciture, while re-resolving calls
 * the row's collector directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    public class SymbolContext
    {
        /// <summary>
        /// Raised by a rename with the row's collector, the host and the entered name.
        /// </summary>
        public event MemorySite CopyPciture;

        public event Action<ICollector, IHost> ClearTextFile;

        private Func<IxdaRex.WPF.HopRow> getRow;
        private System.Windows.Controls.MenuItem nameMenuItem;
        private System.Windows.Controls.MenuItem copyNameMenuItem;
        private System.Windows.Controls.MenuItem renameMenuItem;
        private System.Windows.Controls.MenuItem reResolveMenuItem;
        private System.Windows.Controls.MenuItem ipMenuItem;
        private System.Windows.Controls.MenuItem copyIpMenuItem;

        public SymbolContext(ContextMenu contextMenu, Func<IxdaRex.WPF.HopRow> getRow)
        {
            this.getRow = getRow;

            // This header is a placeholder, overwritten with the row's name each time the menu
            // opens.
            this.nameMenuItem = new System.Windows.Controls.MenuItem { Header = ImageStream.ReduceMethod(5521) };
            // Inserting at 0 and then 1 puts the name and IP submenus ahead of any items already
            // in the menu.
            contextMenu.Items.Insert(0, this.nameMenuItem);


            this.copyNameMenuItem = new System.Windows.Controls.MenuItem { Header = ImageStream.ReduceMethod(126045) };
            this.copyNameMenuItem.Click += this.OnCopyNameClick;
            this.nameMenuItem.Items.Add(this.copyNameMenuItem);


            this.renameMenuItem = new System.Windows.Controls.MenuItem { Header = ImageStream.ReduceMethod(126064) };
            this.renameMenuItem.Click += this.OnRenameClick;
            this.nameMenuItem.Items.Add(this.renameMenuItem);


            this.reResolveMenuItem = new System.Windows.Controls.MenuItem { Header = ImageStream.ReduceMethod(126097) };
            this.reResolveMenuItem.Click += this.OnReResolveClick;
            this.nameMenuItem.Items.Add(this.reResolveMenuItem);


            this.ipMenuItem = new System.Windows.Controls.MenuItem { Header = ImageStream.ReduceMethod(7559) };
            contextMenu.Items.Insert(1, this.ipMenuItem);


            this.copyIpMenuItem = new System.Windows.Controls.MenuItem { Header = ImageStream.ReduceMethod(126150) };
            this.copyIpMenuItem.Click += this.OnCopyIpClick;
            this.ipMenuItem.Items.Add(this.copyIpMenuItem);

            // Headers and visibility are recomputed on every opening, because the row under the
            // menu can change between openings.
            contextMenu.Opened += this.OnMenuOpened;
        }

        private void OnRenameClick(object sender, RoutedEventArgs e)
        {
            var row = this.getRow();

            if (row != null)
            {
                var host = row.Host;

                if (host != null)
                {
                    // Prompts for a name, starting from the current PreferredName; a blank or
                    // whitespace answer leaves the host unchanged.
                    string newName = AspectScope.LoadConnection(
                        ImageStream.ReduceMethod(126014),
                        host.PreferredName);

                    if (!string.IsNullOrWhiteSpace(newName))
                    {
                        // CopyPciture has no null check here, so this throws when no handler is
                        // attached.
                        CopyPciture(row.Collector, host, newName);
                    }
                }
            }
        }

        private void OnReResolveClick(object sender, RoutedEventArgs e)
        {
            var row = this.getRow();
            // With no trace graph row there is no collector, and nothing is re-resolved.
            var collector = row == null || row.TraceGraphRow == null
                ? null
                : row.TraceGraphRow.Collector;

            // The host ID falls back to 0 when no row is returned.
            collector?.ReResolveDnsName(this.getRow()?.Host.HostID ?? 0);
        }

        private void OnMenuOpened(object sender, RoutedEventArgs e)
        {
            var row = this.getRow();

            // Both submenus hide together when the row has no host or its host is empty.
            this.ipMenuItem.Visibility = this.nameMenuItem.Visibility = row?.Host != null && !row.Host.IsEmpty()
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Copy-name is offered only for a non-blank host name that fails the
            // AspectTable.ReduceMethod check against a fixed string.
            this.copyNameMenuItem.Visibility = row?.Host != null
                                           && !string.IsNullOrWhiteSpace(row.Host.HostName)
                                           && !AspectTable.ReduceMethod(row.Host.HostName, ImageStream.ReduceMethod(8274))
                                             ? Visibility.Visible
                                             : Visibility.Collapsed;

            this.nameMenuItem.Header = row != null ? (object)row.Name : null;
            this.ipMenuItem.Header = row != null ? (object)row.IP : null;
        }

        /// <summary>
        /// The ContextMenuEventArgs parameter fits a control's ContextMenuOpening event, which runs
        /// before the menu is shown.
        /// </summary>
        public void BatchBuildPage(object sender, ContextMenuEventArgs e)
        {
            var row = this.getRow();

            // Marking the event handled stops the menu from opening, either when there is no row
            // or when it is the final row.
            if (row == null || row.IsFinalRow)
            {
                e.Handled = true;
            }
        }

        private void OnCopyNameClick(object sender, RoutedEventArgs e)
        {
            var row = this.getRow();
            // With no row, an empty string is placed on the clipboard and replaces whatever was
            // there.
            Clipboard.SetDataObject(row == null ? (object)string.Empty : row.Name);
        }

        private void OnCopyIpClick(object sender, RoutedEventArgs e)
        {
            var row = this.getRow();
            Clipboard.SetDataObject(row == null ? (object)string.Empty : row.IP);
        }
    }
}
