/*
 * This part of the main window refreshes two server status headers, keeps a list of sentinels in
 * step with the server and with saved settings, revalidates the license and saves a trace through
 * a file dialog. UpdateServerStatus asks PingServer for Magneto and then Sentinel connection info
 * and turns each answer into a WrapPanel header. TestProcess moves itself to the UI thread and
 * fills sentinelInfos from saved settings if it is empty. It then merges the server's answer into
 * that list, writes the answer back to settings and refreshes through FormatPartition. Errors in
 * these paths go to handlers rather than propagating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using Microsoft.Win32;
using System.Windows.Threading;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;

namespace IxdaRex.WPF
{
    public partial class MainWindow : Window, IMainWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// The two queries run in sequence inside one try, so if the Magneto query throws, the
        /// Sentinel header is not refreshed either. State colours are dark green for versionLength,
        /// dark blue for Disconnected and dark gray for any other state.
        /// </summary>
        internal async void UpdateServerStatus(object state)
        {
            try
            {
                var info = await PingServer.GetMagnetoConnectionInfo();
                var panel = new WrapPanel();

                panel.Children.Add(new TextBlock { Text = "Magneto: " });
                panel.Children.Add(new TextBlock
                {
                    Text = $"{info.ConnectionState}",
                    Foreground = info.ConnectionState == PathScope.versionLength ? Brushes.DarkGreen :
                                    info.ConnectionState == PathScope.Disconnected ? Brushes.DarkBlue :
                                    Brushes.DarkGray
                });
                // The session count appears only when it is positive, for example 3 open sessions
                // gives "Magneto: <state> (3)".
                if (info.OpenMagnetoSessions > 0)
                {
                    panel.Children.Add(new TextBlock { Text = $" ({info.OpenMagnetoSessions})" });
                }
                // An error text is appended only when the state is Disconnected and the message is
                // non-empty.
                if (info.ConnectionState == PathScope.Disconnected)
                {
                    if (!string.IsNullOrEmpty(info.LastConnectionErrorMessage))
                    {
                        panel.Children.Add(new TextBlock
                        {
                            Text = $": {info.LastConnectionErrorMessage}"
                        });
                    }
                }
                // Each call builds a new panel and replaces the whole header rather than editing
                // the old one.
                nodeDisposed.Header = panel;

                var sentinelInfo = await PingServer.GetSentinelConnectionInfo();
                panel = new WrapPanel();

                panel.Children.Add(new TextBlock { Text = "Sentinel: " });
                panel.Children.Add(new TextBlock
                {
                    Text = $"{sentinelInfo.ConnectionState}",
                    Foreground = sentinelInfo.ConnectionState == PathScope.versionLength ? Brushes.DarkGreen :
                                    sentinelInfo.ConnectionState == PathScope.Disconnected ? Brushes.DarkBlue :
                                    Brushes.DarkGray
                });
                if (sentinelInfo.OpenSentinelSessions > 0)
                {
                    panel.Children.Add(new TextBlock { Text = $" ({sentinelInfo.OpenSentinelSessions})" });
                }
                if (sentinelInfo.ConnectionState == PathScope.Disconnected)
                {
                    if (!string.IsNullOrEmpty(sentinelInfo.LastConnectionErrorMessage))
                    {
                        panel.Children.Add(new TextBlock
                        {
                            Text = $": {sentinelInfo.LastConnectionErrorMessage}"
                        });
                    }
                }
                propStoreToken.Header = panel;

            }
            catch (Exception ex)
            {
                // Failures from either query or from building the panels end up here.
                this.UncheckControl(this, ex);
            }
        }

        private async void ShowFollowDistance(object sender, RoutedEventArgs e)
        {
            // Both synchronous steps finish before AddOptions is awaited.
            SearchSelection();
            CleanFile();

            await AddOptions();
        }

        internal async void TestProcess()
        {
            // Off the UI thread, the method re-runs itself through Dispatcher.Invoke and returns,
            // because sentinelInfos and the UI it feeds are touched below.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(TestProcess), DispatcherPriority.Normal);
                return;
            }

            try
            {
                MagHubClientSettings settings = _settings.GetMagHubClientSettings();

                // Saved entries are shown only while the view list is empty, marked offline until
                // the server answers.
                if (sentinelInfos.Count == 0)
                {
                    List<ClientSentinelInfo> savedInfos = settings.SentinelInfos;
                    if (savedInfos != null)
                    {
                        lock (settings)
                        {
                            foreach (ClientSentinelInfo savedInfo in savedInfos)
                            {
                                // The clone goes into the view list with its flag cleared, so the
                                // saved object is left as it was.
                                ClientSentinelInfo copy = savedInfo.Clone();
                                copy.IsOnline = false;
                                sentinelInfos.Add(copy);
                            }
                        }
                        FormatPartition();
                    }
                }

                ClientSentinelInfo[] sentinels = await PingServer?.GetSentinels();
                if (sentinels != null)
                {
                    // The settings object is locked while its list is cleared, refilled and saved,
                    // so other code locking the same object never sees it half-filled.
                    lock (settings)
                    {
                        if (settings.SentinelInfos == null)
                        {
                            settings.SentinelInfos = new List<ClientSentinelInfo>();
                        }
                        settings.SentinelInfos.Clear();
                        settings.SentinelInfos.AddRange(sentinels);
                        _settings.SaveMagHubClientSettings(settings);
                    }

                    // Entries are matched by UniqueID with an ordinal comparison. Matched entries
                    // keep their object and get only IsOnline and Name updated. New ones are added
                    // as clones, so the view list and settings do not share objects.
                    foreach (ClientSentinelInfo sentinel in sentinels)
                    {
                        ClientSentinelInfo existing = sentinelInfos.FirstOrDefault(s => string.Equals(s.UniqueID, sentinel.UniqueID));
                        if (existing == null)
                        {
                            existing = sentinel.Clone();
                            sentinelInfos.Add(existing);
                        }
                        existing.IsOnline = sentinel.IsOnline;
                        existing.Name = sentinel.Name;
                    }

                    // Walking backwards keeps RemoveAt from shifting indexes not yet visited. If
                    // the list holds A, B and C and the server returns A and C, only B is removed.
                    for (int index = sentinelInfos.Count - 1; index >= 0; index--)
                    {
                        if (!sentinels.Any(s => string.Equals(s.UniqueID, sentinelInfos[index].UniqueID)))
                        {
                            sentinelInfos.RemoveAt(index);
                        }
                    }
                    FormatPartition();
                }
            }
            catch (Exception ex)
            {
                // An exception here can leave sentinelInfos partly merged.
                ExceptionHandler.TestDirectory(ex);
            }
        }

        private async void RevalidateLicense()
        {
            // Any earlier license error is cleared before the new attempt.
            licenseErrorPanel.Visibility = Visibility.Collapsed;
            licenseErrorText.Text = "";

            try
            {
                ILicense license = await LicenseService.ValidateLicenseKey(License.LicenseKeyCode, License.Username, License.Email, null);
                LicenseService.ApplyLicense(license.ID, license.EffectiveMode);
            }
            catch (Exception ex)
            {
                ExceptionHandler.TestDirectory(ex);
            }
        }

        private async void SaveTrace(bool saveOption)
        {
            // A trace from LoadPackage is used only if its settings have a collector. Otherwise
            // the last window in traceWindows with a collector is used, and if there is none the
            // method returns without a dialog.
            TraceWindow trace = LoadPackage();
            if (trace == null || !trace.TraceSettings.HasCollector)
            {
                trace = traceWindows.LastOrDefault(window => window.TraceSettings.HasCollector);
                if (trace == null)
                {
                    return;
                }
                // The fallback window is brought forward only outside Free mode.
                if (this.License.EffectiveMode != LicenseStatusMode.Free)
                {
                    trace.Activate();
                }
            }

            // ReduceMethod is called with false for the suggested name and with true for the
            // chosen path.
            string fileName = NetworkOptions.ReduceMethod(trace.TraceSettings.TargetHost.PreferredName, ".trace.xml", false);
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                FileName = fileName,
                DefaultExt = ".trace.xml",
                Filter = "IxdaRex traces (.trace.xml)|*.trace.xml"
            };

            bool? result = saveFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, so both cancel (false) and null skip the save.
            if (result == true)
            {
                string path = NetworkOptions.ReduceMethod(saveFileDialog.FileName, ".trace.xml", true);
                await trace.SplitAspect(path, saveOption);
            }
        }
    }
}
