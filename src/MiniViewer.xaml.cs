using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Remoting;
using Seldevel.Controller;
using Seldevel.Model;
using HistoryViewer = IxdaRex.ProjectConverter;

namespace IxdaRex
{
    public partial class SymbolHelper : Window
    {
        ICollector collector;
        HistoryViewer historyTracert;


        IPingServer pingServer;
        IClientTransport remotingManager;

        public SymbolHelper()
        {
            // Hooked before InitializeComponent so the handler is in place for the whole window
            // lifetime.
            Closed += MiniViewer_Closed;

            InitializeComponent();
            UncheckGroup();
        }

        private void MiniViewer_Closed(Object sender, EventArgs e)
        {
        }

        private void UncheckGroup()
        {
        }

        private void UpdateMemory(ICollectorStatusEventArgs e)
        {
        }

        private void LoadPackage(ITraceEventArgs e)
        {
            // Trace events for other hosts are ignored; only the collector's target host updates
            // the latency text.
            if (e.HostID == this.collector.TargetHost.HostID)
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // "f0" rounds to whole units, e.g. 23.6 shows as "24".
                    this.latencyText.Text = e.Latency.ToString("f0");
                }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Hides rather than closes, so the window and its state can be shown again.
            this.Visibility = Visibility.Hidden;
        }

        private void ClearOutline()
        {
        }

        private void ClearTemplate(IClientTransport managerClient, bool state)
        {
            // Queued on the UI thread because the history window must be created and shown there.
            var asyncIP = this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
               {
                   if (state)
                   {
                       // A true state tears down any open history viewer before the outline is
                       // cleared.
                       if (historyTracert != null)
                       {
                           historyTracert.UpdateMemory();
                           historyTracert = null;
                       }
                       ClearOutline();
                   }
                   else
                   {
                       if (historyTracert == null)
                       {
                           historyTracert = new HistoryViewer(managerClient.GetAddress())
                           {
                               Owner = this
                           };
                           // ShowDialog blocks until the viewer closes; unless it returns true the
                           // reference is dropped so the next call opens a new one.
                           bool? showDialog = historyTracert.ShowDialog();
                           if (true != showDialog)
                               historyTracert = null;

                       }
                       else
                           historyTracert.UncheckGroup();
                   }
               }));

        }

        private void btPause_Click(object sender, RoutedEventArgs e)
        {
            CollectorStatus doing = collector.Pause();
        }

        private void IncreaseActivity()
        {
            if (this.collector.GetStatus() == CollectorStatus.Running)
            {
                this.pausebtn.Content = "Pause";
            }
            else
            {
                this.pausebtn.Content = "Run";
            }
        }


    }
}
