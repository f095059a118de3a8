/*
 * Shows a window with one latency readout and a pause button for a collector. Trace events for
 * other hosts are ignored, and updates are sent to the Dispatcher because events can arrive off
 * the UI thread. On a disconnect, a modal BuilderOptions prompt opens with the transport's
 * address. A later reconnect closes it through PrintBitmap, and another disconnect calls
 * CopyPciture on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Seldevel.Controller;
using Seldevel.Model;
using Remoting;
using IxdaRex;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for SelectionScope.xaml
    /// </summary>
    public partial class SelectionScope : Window
    {
        ICollector collector;

        BuilderOptions addressDialog = null;
        IPingServer pingServer;
        IClientTransport clientTransport;

        public SelectionScope()
        {
            Closed += new EventHandler(MiniViewer_Closed);
            InitializeComponent();

            InitializeView();
        }

        void MiniViewer_Closed(object sender, EventArgs e)
        {
        }

        void InitializeView()
        {
        }

        void OnCollectorStatusChanged(ICollectorStatusEventArgs e)
        {
        }

        void OnNewTrace(ITraceEventArgs e)
        {
            // collector must already be assigned when trace events arrive, because its target host
            // is read here.
            if (e.HostID != collector.TargetHost.HostID)
                return;
            // Invoke is synchronous, so the thread that raised the event waits until the text is
            // set.
            Dispatcher.Invoke(new Action(delegate
            {
                latencyText.Text = e.Latency + StoreTree.ClearTextFile(13561);
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Hiding instead of closing keeps the window alive for reuse and does not raise
            // Closed.
            Visibility = Visibility.Hidden;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
        }

        void OnConnectionRestored()
        {
        }

        void OnConnectionStateChanged(IClientTransport transport, bool connected)
        {
            // BeginInvoke queues the work. ShowDialog runs a nested dispatcher loop, so later
            // queued callbacks still run while a prompt is open and find addressDialog set.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                if (connected)
                {
                    // On reconnect, any open prompt gets PrintBitmap and is forgotten before
                    // OnConnectionRestored runs.
                    if (addressDialog != null)
                    {
                        addressDialog.PrintBitmap();
                        addressDialog = null;
                    }
                    OnConnectionRestored();
                }
                else
                {
                    if (addressDialog == null)
                    {
                        addressDialog = new BuilderOptions(transport.GetAddress());
                        addressDialog.Owner = this;
                        // ShowDialog blocks here; once it returns the reference is dropped
                        // so a later disconnect can open a fresh prompt.
                        addressDialog.ShowDialog();
                        addressDialog = null;
                    }
                    else
                        addressDialog.CopyPciture();
                }
            }));
        }

        private void btPause_Click(object sender, RoutedEventArgs e)
        {
            collector.Pause();
        }

        void UpdatePauseButton()
        {
            // The button's label depends only on whether the collector reports Running.
            if (collector.GetStatus() == CollectorStatus.Running)
            {
                btPause.Content = StoreTree.ClearTextFile(70243);
                return;
            }
            btPause.Content = StoreTree.ClearTextFile(96236);
        }
    }
}
