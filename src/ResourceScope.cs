/*
 * Shows a crash-report window for one ExceptionBundle and sends it, with collected diagnostics, as
 * a support ticket. The constructor fills the config and process lists from the bundle, shows or
 * hides the screenshot tab, and restores the name, email and image choice saved from the last
 * send. btSend_Click checks the name and email, saves them, and starts GatherData. GatherData
 * builds tagged system-info lines and attachments and hands them to SendReport, which adds a zip
 * of log and settings files and calls DialogTree.SplitSymbol. One CancellationTokenSource created
 * per send flows through this whole chain. The screenshot can be edited in an outside program
 * through a watched temp file, and each save replaces the bundle's bytes and the preview.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using NLog;
using IxdaRex.Core;
using IxdaRex.WPF;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for ResourceScope.xaml
    /// </summary>
    public partial class ResourceScope : Window
    {
        /// <summary>
        /// Filled by callers through ExtraAttachments; GatherData copies it into a new list on each
        /// send, so the screenshot, system-state and log zips added there never land in this list.
        /// </summary>
        private readonly List<DialogTree.ToolboxScope> _extraAttachments = new List<DialogTree.ToolboxScope>();
        /// <summary>
        /// One ConfigCollection per system-state line, bound to lstConfigs by UpdateSystemState.
        /// </summary>
        private List<ConfigCollection> configsList;
        private List<RegistryService> _runningProcesses;
        private ExceptionBundle _exceptionBundle;
        /// <summary>
        /// Its ExceptionLogManager builds the log zip in SendReport.
        /// </summary>
        private readonly BitmapQueue _environmentPlot;

        public ResourceScope(ExceptionBundle exceptionBundle, BitmapQueue environmentPlot)
        {
            _environmentPlot = environmentPlot;

            this.configsList = new List<ConfigCollection>();
            _runningProcesses = new List<RegistryService>();
            InitializeComponent();

            _exceptionBundle = exceptionBundle;

            txtSubject.Text = _exceptionBundle.DisplayMessage;

            // Must follow InitializeComponent, because it binds lstConfigs.
            UpdateSystemState();

            // Each entry is "id|name|path", so "1234|app|C:\app.exe" gives ID 1234, Name app and
            // Path C:\app.exe; an entry with fewer than three parts throws
            // IndexOutOfRangeException here, and a null list gives an empty one.
            _runningProcesses = exceptionBundle.SystemRunnningProcesses ?.Select(item =>
             {
                 string[] parts = item.Split('|');
                 return new RegistryService()
                 {
                     ID = parts[0],
                     Name = parts[1],
                     Path = parts[2]
                 };
             })?.ToList() ?? new List<RegistryService>();
            lstProcesses.ItemsSource = _runningProcesses;

            // Collapses the screenshot tab when the bundle has no image.
            UpdateScreenshot();

            // Runs after both ItemsSource assignments so the auto-width columns are measured
            // against the loaded rows.
            ResizeColumns(lstProcesses.View as GridView);
            ResizeColumns(lstConfigs.View as GridView);

            // Values saved by the last send that passed validation in btSend_Click.
            txtSupportTicketName.Text = MethodQueue.EphemeralSettings.SupportTicketName;
            txtSupportTicketEmail.Text = MethodQueue.EphemeralSettings.SupportTicketEmail;
            chkSupportTicketSendImage.IsChecked = MethodQueue.EphemeralSettings.SupportTicketSendImage;

            txtSupportTicketName.Focus();
        }

        /// <summary>
        /// Gets the explicit extra attachments.
        /// </summary>
        /// <value>
        /// The explicit extra attachments.
        /// </value>
        public List<DialogTree.ToolboxScope> ExtraAttachments => _extraAttachments;
        
        /// <summary>
        /// Updates the screenshot UI.
        /// </summary>
        private void UpdateScreenshot()
        {
            // Called from the constructor on the UI thread and from OnScreenshotChanged on a
            // thread-pool thread; Dispatcher.Invoke runs ShowScreenshot synchronously on the UI
            // thread in both cases.
            if (_exceptionBundle.Screenshot == null)
            {
                tabItemScreenshot.Visibility = Visibility.Collapsed;
                return;
            }

            this.Dispatcher.Invoke(ShowScreenshot);
        }

        /// <summary>
        /// Updates the system state UI.
        /// </summary>
        private void UpdateSystemState()
        {
            // A null SystemState is treated as no lines, leaving the list empty.
            var systemState = _exceptionBundle.SystemState ?? new List<string>();

            foreach (var iniLine in systemState)
            {
                // The list is never cleared, so this relies on being called once, from the
                // constructor.
                configsList.Add(new ConfigCollection(iniLine));
            }

            lstConfigs.ItemsSource = configsList;
        }

        /// <summary>
        /// Resizes the auto-sized columns.
        /// </summary>
        /// <param name="view">The view.</param>
        private void ResizeColumns(GridView view)
        {
            foreach (var column in view.Columns)
            {
                // Only auto-sized columns (Width is NaN) are touched: pinning to ActualWidth and
                // then back to NaN makes WPF measure the column again for the current rows.
                if (double.IsNaN(column.Width))
                {
                    // converts to proportional size
                    column.Width = column.ActualWidth;
                    column.Width = double.NaN;
                }
            }
        }

        private async void btSend_Click(object sender, RoutedEventArgs e)
        {
            // Name is checked before email, so only the first empty field gets a popup, and the
            // method returns before any setting is saved.
            if (string.IsNullOrWhiteSpace(txtSupportTicketName.Text))
            {
                // display error
                var popup = new Popup
                {
                    AllowsTransparency = true,
                    StaysOpen = false,
                    IsOpen = true,
                    PlacementTarget = txtSupportTicketName,
                    Child = new FormSettings("Please enter your name!", "")
                };

                // StaysOpen = false closes the popup on a click outside it; this handler also
                // closes it on a click on the message itself.
                popup.Child.MouseDown += (o, args) => { popup.IsOpen = false; };
                txtSupportTicketName.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(txtSupportTicketEmail.Text))
            {
                // display error
                var popup = new Popup
                {
                    AllowsTransparency = true,
                    StaysOpen = false,
                    IsOpen = true,
                    PlacementTarget = txtSupportTicketEmail,
                    Child = new FormSettings("Please enter your email address!", "")
                };

                popup.Child.MouseDown += (o, args) => { popup.IsOpen = false; };
                txtSupportTicketEmail.Focus();
                return;
            }

            // save settings
            MethodQueue.EphemeralSettings.SupportTicketName = txtSupportTicketName.Text;
            MethodQueue.EphemeralSettings.SupportTicketEmail = txtSupportTicketEmail.Text;
            MethodQueue.EphemeralSettings.SupportTicketSendImage = chkSupportTicketSendImage.IsChecked.GetValueOrDefault();
            MethodQueue.EphemeralSettings.UncheckGroup();

            // The token source is disposed when this block ends, after the awaited gathering has
            // finished.
            using (var stop = new CancellationTokenSource())
            {
                // GatherData starts synchronously on the UI thread, so the running task and its
                // token source are handed together to GroupHelper.UpdateMemory.
                var gatherDatadTask = GatherData(stop.Token);

                GroupHelper.UpdateMemory("Gathering data to send...", gatherDatadTask, this, null, default(TimeSpan), false, stop, false, DiskLoader.Value);

                try
                {
                    // Awaiting rethrows any failure. A cancellation ends silently and leaves the
                    // window open; a non-empty result string is shown in place of the default
                    // success text, and the window closes only on this path.
                    var sendResult = await gatherDatadTask;

                    if (gatherDatadTask.IsFaulted)
                    {
                        MessageBoxResult mbres = MessageBox.Show(this, $"An error has occurred!{Environment.NewLine}{Environment.NewLine}{gatherDatadTask.Exception.InnerException.Message}");
                    }
                    else
                    {
                        MessageBoxResult mbres = MessageBox.Show(this, !string.IsNullOrEmpty(gatherDatadTask.Result) ? gatherDatadTask.Result : "Bug report successfully sent.");
                        Close();
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, $"An error has occurred!{Environment.NewLine}{Environment.NewLine}{ex.Message}");
                }
            }
        }

        /// <summary>
        /// Sends one report: the eight log and settings entries are zipped off the UI thread, the
        /// zip is added to the attachments, and all fields go to DialogTree.SplitSymbol with the
        /// token.
        /// </summary>
        private async Task<string> SendReport(string name, string email, string description, string customData, string[] systemInfo, List<DialogTree.ToolboxScope> attachments, CancellationToken cancellationToken )
        {
            // Four entries, labelled "[current]", from the pathHandle folder: three WidgetService
            // file names joined to it and one path from OptionsInfo.ClearTemplate.
            var logs = new[]
            {
               new GroupContext(string.Format("[current] {0}", WidgetService.DiskEditor),
                    Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.pathHandle), WidgetService.DiskEditor)),
                new GroupContext(string.Format("[current] {0}", WidgetService.DustLog),
                    Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.pathHandle), WidgetService.DustLog)),
                new GroupContext(string.Format("[current] {0}", WidgetService.InkBall),
                    Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.pathHandle), WidgetService.InkBall)),
                new GroupContext(string.Format("[current] {0}", WidgetService.MarbleService),
                    OptionsInfo.ClearTemplate(OptionsInfo.DiskEditor.pathHandle)),
            };

            // The same four entries, labelled "[current - user data]", from the userData folder.
            var settings = new[]
            {
                new GroupContext(string.Format("[current - user data] {0}", WidgetService.DiskEditor),
                    Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData), WidgetService.DiskEditor)),
                new GroupContext(string.Format("[current - user data] {0}", WidgetService.DustLog),
                    Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData), WidgetService.DustLog)),
                new GroupContext(string.Format("[current - user data] {0}", WidgetService.InkBall),
                    Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData), WidgetService.InkBall)),
                new GroupContext(string.Format("[current - user data] {0}", WidgetService.MarbleService),
                    OptionsInfo.ClearTemplate(OptionsInfo.DiskEditor.userData)),
            };

            // Task.Run keeps the zip work off the UI thread; the continuation after await returns
            // to the UI context.
            var task = Task.Run(() => _environmentPlot.ExceptionLogManager.UpdateMemory(logs.Concat(settings))); // run on another thread
            var logZip = await task;
            
            // With no zip the report is still sent; the add goes into GatherData's per-send list,
            // not ExtraAttachments.
            if (logZip != null) 
            {
                attachments.Add(new DialogTree.ToolboxScope(logZip.ZipData, "log-data.zip", "log-data.zip"));
            }

            try
            {
                var result = await DialogTree.SplitSymbol(
                        PackageManager.ProductInfo.AboutInfo,
                        DiskSet.ReduceMethod(),
                        name, email, description, customData, systemInfo, attachments.ToArray(), cancellationToken);

                // Reached only after SplitSymbol returns without throwing.
                logZip?.ReduceMethod();

                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a line of text and never throws: any exception, including cancellation, comes
        /// back as an error message.
        /// </summary>
        private async Task<string> GetClrVersion(CancellationToken cancellationToken)
        {
            try
            {
                // Drops the revision: Environment.Version 4.0.30319.42000 gives "4.0.30319", the
                // folder name under Framework64.
                var currentVersionString = Environment.Version.ToString().Replace($".{Environment.Version.Revision}", "");
                var clspath = Environment.ExpandEnvironmentVariables($@"%windir%\Microsoft.NET\Framework64\v{currentVersionString}\clspinfo.exe");
                // Runs the tool through cmd.exe via Vector.UncheckGroup, passed with a 2.5-second
                // span and the token.
                var doclrver = await ResourceSettings.ReduceMethod(() => Vector.UncheckGroup(string.Format("cmd.exe /c \"{0}\"", clspath)),
                    TimeSpan.FromSeconds(2.5), cancellationToken);

                // Skips the first two non-empty lines of the tool's output.
                var lines = doclrver.Split(
                    new[] { "\r\n", "\n" },
                    StringSplitOptions.RemoveEmptyEntries).Skip(2).ToList();
                var result = string.Join(Environment.NewLine, lines);

                var targetKey = @"CLR Loaded from System32 GAC:";
                if (result.Contains(targetKey))
                {
                    // Keeps the text after the first marker up to the first comma, so "CLR Loaded
                    // from System32 GAC: v4.0.30319, ..." gives "CLR version:  v4.0.30319".
                    var targetLines = result.Split(new[] { targetKey }, StringSplitOptions.RemoveEmptyEntries)[
                        1];
                    var version = targetLines.Split(',')[0];

                    return $"CLR version: {version}";
                }

                // Without the marker, the whole remaining output is returned.
                return result;
            }
            catch (Exception e)
            {
                return $"Failed to get current the Microsoft .NET Framework Version:\r\n{e.Message}";
            }
        }

        /// <summary>
        /// Each source sits in its own try so one failure never stops the rest. Because the awaits
        /// keep the WPF context, the checkbox and text boxes read near the end are still read on
        /// the UI thread.
        /// </summary>
        private async Task<string> GatherData(CancellationToken cancellationToken)
        {
            // When SystemState is not null this is the bundle's own list, so every line added
            // below also lands in the bundle, and each send appends another set.
            var list = _exceptionBundle.SystemState ?? new List<string>();

            try
            {
                var licenseInfo = await DialogStack.UncheckGroup(MainWindow.Instance.LicenseService, cancellationToken);

                if (licenseInfo != null)
                {
                    list.AddRange(licenseInfo);
                }
            }
            catch
            {

            }

            // An empty catch also swallows an OperationCanceledException from the awaited call, so
            // this check rethrows cancellation between steps; btSend_Click ignores it.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                var mostRecentIpTraceUpdate = await DialogStack.UpdateMemory(MainWindow.Instance.PingServer, cancellationToken);

                list.Add(mostRecentIpTraceUpdate);
            }
            catch
            {

            }

            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                // The two local data folders are always listed; the IPTraceLogs subfolder is added
                // only when the custom data folder is non-empty and exists.
                var folders = new List<DialogStack.ContextSite>()
                {
                    new DialogStack.ContextSite() { Path = OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.pathHandle, true), Description = "IxdaRex data" },
                    new DialogStack.ContextSite() { Path = OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData, true), Description = "IxdaRex user-data" },
                };

                try
                {
                    var pingServerCommonFolder = MainWindow.Instance.PingServer.GetCustomDataFolder();
                    if (!string.IsNullOrEmpty(pingServerCommonFolder))
                    {
                        if (Directory.Exists(pingServerCommonFolder))
                        {
                            folders.Add(new DialogStack.ContextSite() { Path = Path.Combine(pingServerCommonFolder, "IPTraceLogs"), Description = "IPTrace Logs" });
                        }
                    }
                }
                catch
                {

                }

                // Only a non-empty result is kept; any exception in this block becomes an error
                // line instead.
                var pingServerFolderState = await DialogStack.LoadPackage(folders, cancellationToken);
                if (!string.IsNullOrEmpty(pingServerFolderState))
                {
                    list.Add(pingServerFolderState);
                }
            }
            catch (Exception e)
            {
                list.Add($"Couldn't retrieve information about the log folders!\r\nError: {e.Message}");
            }

            cancellationToken.ThrowIfCancellationRequested();

            string remoteDataFolder;
            try
            {
                // Asked again here so the remote folder gets a line of its own, or an error line
                // if the call throws.
                remoteDataFolder = MainWindow.Instance.PingServer.GetCustomDataFolder();
                if (!string.IsNullOrEmpty(remoteDataFolder))
                {
                    list.Add($"Remote Dir: {remoteDataFolder}");
                }
            }
            catch (Exception e)
            {
                list.Add($"Couldn't get remote folder!\r\nError: {e.Message}");
            }

            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                var configIni = await DialogStack.ReduceMethod(MainWindow.Instance.PingServer, cancellationToken);

                if (!string.IsNullOrEmpty(configIni))
                {
                    list.Add(configIni);
                }
            }
            catch
            {
            }

            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                list.Add($"Val is remoting: {MainWindow.Instance.IsRemoting}, svc connect: {MainWindow.Instance.ServiceIsConnected}");
            }
            catch
            {
            }

            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                var systemPing = await GetClrVersion(cancellationToken);
                list.Add($"System ping data: {systemPing}");
            }
            catch
            {
            }

            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                // Reads the shell open command for HTTP; an empty value is recorded as "N/A" and
                // an exception as its message.
                var defaultBrowser = SelectionResolver.ReduceMethod(@"HTTP\shell\open\command\");
                defaultBrowser = string.IsNullOrEmpty(defaultBrowser) ? "N/A" : defaultBrowser;
                list.Add($"Default browser: {defaultBrowser}");
            }
            catch (Exception e)
            {
                list.Add($"Default browser: {e.Message}");
            }

            // The version line comes first, then every line gets a prefix, so "Remote Dir: X"
            // becomes "[system-info] Remote Dir: X".
            var systemInfo = new[] { $"IxdaRex Version: {PackageManager.ProductInfo.AboutInfo}" }.Concat(list).ToList();
            systemInfo = systemInfo.Select(s => $"[system-info] {s}").ToList();

            var extraAttachments = new List<DialogTree.ToolboxScope>();

            foreach (var ea in ExtraAttachments)
            {
                extraAttachments.Add(ea);
            }

            // The screenshot is attached only when the bundle has one and the checkbox is checked;
            // it is stored as screenshot.png with the bundle id as its second name.
            if (_exceptionBundle.Screenshot != null)
            {
                if (chkSupportTicketSendImage.IsChecked.GetValueOrDefault())
                {
                    extraAttachments.Add(new DialogTree.ToolboxScope(_exceptionBundle.Screenshot, "screenshot.png", $"{_exceptionBundle.Id}.png"));
                }
            }

            // The system-state zip is always attached.
            extraAttachments.Add(new DialogTree.ToolboxScope(_exceptionBundle.ToZip(), "system-state.zip", "system-state.zip"));

            var name = txtSupportTicketName.Text;
            var email = txtSupportTicketEmail.Text;
            var customData = txtCustomData.Text;

            // The ticket description is ShortDisplayMessage, while the subject box shows
            // DisplayMessage.
            var result = await SendReport(name, email, _exceptionBundle.ShortDisplayMessage, customData, systemInfo.ToArray(), extraAttachments, cancellationToken);

            return result;
        }

        private void btEditScreenshot_Click(object sender, RoutedEventArgs e)
        {
            // A new GUID name in the temp folder keeps each edit session on its own file.
            string tempPath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".png";

            using (var fs = new FileStream(tempPath, FileMode.Create))
                fs.Write(_exceptionBundle.Screenshot, 0, _exceptionBundle.Screenshot.Length);

            // Watches only that one file, and only for last-write changes.
            var watch = new FileSystemWatcher()
            {
                Path = Path.GetDirectoryName(tempPath),
                Filter = Path.GetFileName(tempPath),
                NotifyFilter = NotifyFilters.LastWrite
            };

            watch.Changed += OnScreenshotChanged;
            watch.EnableRaisingEvents = true;

            try
            {
                // The "edit" verb opens the file in the program registered for editing it; if the
                // start fails, the screenshot simply stays as it is.
                System.Diagnostics.Process.Start(new ProcessStartInfo(tempPath) { Verb = "edit" });
            }
            catch
            {
            }
        }

        private void OnScreenshotChanged(object source, FileSystemEventArgs e)
        {
            // FileSystemWatcher raises Changed on a thread-pool thread, and UpdateScreenshot
            // marshals the preview update back through the Dispatcher. An editor may raise several
            // LastWrite events for one save, and an event whose read fails while the editor still
            // holds the file open is skipped.
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(e.FullPath);
            }
            catch (IOException)
            {
                return;
            }

            // The new bytes are used by the preview, by later edits and by the attachment of the
            // next send.
            _exceptionBundle.Screenshot = bytes;
            UpdateScreenshot();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The edit button is shown only while the screenshot tab is selected.
            if (tabItemScreenshot.IsSelected)
            {
                btEditScreenshot.Visibility = Visibility.Visible;
            }
            else
            {
                btEditScreenshot.Visibility = Visibility.Collapsed;
            }
        }

        private void btCopy_Click(object sender, RoutedEventArgs e)
        {
            // Puts the bundle on the clipboard as indented JSON.
            Clipboard.SetDataObject(_exceptionBundle.ToJson(Newtonsoft.Json.Formatting.Indented));
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Ends the process with exit code 100.
            Environment.Exit(100);

            DialogResult = true;
            Close();
        }

        private void ShowScreenshot()
        {
            using (var memory = new System.IO.MemoryStream(_exceptionBundle.Screenshot))
            {
                // The bytes are decoded as PNG; OnLoad reads every pixel before the stream is
                // disposed, so the bitmap stays usable afterward.
                var decoder = new PngBitmapDecoder(memory, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                BitmapSource bitmapSource = decoder.Frames[0];

                imgPreview.Source = bitmapSource;
            }
        }

        /// <summary>
        /// The command runner of the CLR version lookup: runs a command line (program, then its
        /// arguments) and gives what it wrote to its standard output.
        /// </summary>
        private static class Vector
        {
            /// <summary>
            /// Splits at the first space, so "cmd.exe /c \"x\"" runs cmd.exe with the arguments /c
            /// "x"; a line without spaces runs with no arguments. UseShellExecute = false is needed
            /// for the output redirect.
            /// </summary>
            public static string UncheckGroup(string commandLine)
            {
                int space = commandLine.IndexOf(' ');
                var startInfo = new ProcessStartInfo(space < 0 ? commandLine : commandLine.Substring(0, space),
                    space < 0 ? "" : commandLine.Substring(space + 1))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true
                };
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    // Reading all output before WaitForExit stops a full pipe from blocking the
                    // child, which would also block the wait.
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output;
                }
            }
        }
    }
}
