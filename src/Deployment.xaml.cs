/*
 * Builds and runs a dialog that shows a captured exception and files it as a support ticket. The
 * constructor fills two module lists and the screenshot tab from the `ExceptionBundle`, and
 * restores the name, email and image choice from `BuilderStack.EphemeralSettings`. Pressing Send
 * checks the name and email and stores them back. It then starts `CleanIcon`, which gathers
 * diagnostics text and attachments in a fixed order and hands them to `DeleteAddin` for
 * submission. The screenshot can be edited in an outside program through a watched temp file,
 * which feeds the saved bytes back into the same bundle.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Seldevel.ExceptionManagement;
using Task = System.Threading.Tasks.Task;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for Deployment.xaml
    /// </summary>
    public partial class Deployment : Window
    {
        /// <summary>
        /// Caller-supplied attachments; `CleanIcon` copies them into each ticket's own list, so
        /// attachments added during a send do not land here.
        /// </summary>
        private readonly List<DialogTree.ToolboxScope> _extraAttachments = new List<DialogTree.ToolboxScope>();

        /// <summary>
        /// Rows for `listLoadedModules`, one `ViewEventArgs` per `SystemState` entry, filled once
        /// by `RegisterIcon`.
        /// </summary>
        private List<ViewEventArgs> _moduleGroupItemSource;
        /// <summary>
        /// Rows for `listModules`, parsed from `SystemRunnningProcesses`; an empty list when that
        /// property is null.
        /// </summary>
        private List<TemplateLayout> _moduleItemSource;
        private readonly MenuItemSite _additionalExceptionInfoProvider;

        /// <summary>
        /// Holds the bundle being reported; the screenshot editor replaces its `Screenshot` bytes
        /// in place.
        /// </summary>
        private ExceptionBundle _reportableException;

        public Deployment(ExceptionBundle reportableException, MenuItemSite additionalExceptionInfoProvider)
        {
            // `InitializeComponent` must run before any named control is touched, and
            // `_reportableException` must be set before `RegisterIcon` and `LoadConnection`,
            // because both read it.
            _additionalExceptionInfoProvider = additionalExceptionInfoProvider;
            _moduleGroupItemSource = new List<ViewEventArgs>();
            _moduleItemSource = new List<TemplateLayout>();

            InitializeComponent();

	        this._reportableException = reportableException;
            this.taDisplayMessage.Text = _reportableException.DisplayMessage;

            RegisterIcon();

            // Each entry must have at least three '|'-separated parts: "12|app.exe|C:\app.exe"
            // gives ID "12", Name "app.exe", Path "C:\app.exe". A shorter entry throws here and
            // stops the window from being built.
            this._moduleItemSource = _reportableException.SystemRunnningProcesses?.Select(spl =>
            {
                var idPathName = spl.Split('|');
                return new TemplateLayout { ID = idPathName[0], Name = idPathName[1], Path = idPathName[2] };
            }).ToList() ?? new List<TemplateLayout>();
            this.listModules.ItemsSource = this._moduleItemSource;

            LoadConnection();

            // Runs after both `ItemsSource` values are set, so the auto-width columns can fit the
            // loaded rows.
            this.SelectVector((GridView)this.listModules.View);
	        this.SelectVector((GridView)this.listLoadedModules.View);
            // Prefills the contact fields and the image choice from the values `btSend_Click`
            // stored on the previous send.
            this.tbSupportTicketName.Text = BuilderStack.EphemeralSettings.SupportTicketName;
            this.tbSupportTicketEmail.Text = BuilderStack.EphemeralSettings.SupportTicketEmail;
            this.cbImage.IsChecked = BuilderStack.EphemeralSettings.SupportTicketSendImage;
            this.tbSupportTicketName.Focus();
        }

        public List<DialogTree.ToolboxScope> ExtraAttachments => _extraAttachments;

        /// <summary>
        /// With no screenshot, the tab is collapsed and nothing is decoded; otherwise the PNG bytes
        /// are decoded onto the UI thread.
        /// </summary>
        private void LoadConnection()
        {
            if (_reportableException.Screenshot == null)
            {
                this.tiScreenshot.Visibility = Visibility.Collapsed;
                return;
            }

            // `Dispatcher.Invoke` runs the decode on the window's thread, whether the caller is
            // the constructor or the file-watcher path, which already marshals.
            this.Dispatcher.Invoke(this.ClearStream);
        }

        private void ClearStream()
        {
            using (var stream = new MemoryStream(_reportableException.Screenshot))
            {
                // `BitmapCacheOption.OnLoad` reads all pixels now, so the bitmap stays valid after
                // the `using` block disposes the stream. The bytes must be PNG, or the decoder
                // throws.
                BitmapSource bitmap = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
                this.imgScreenshot.Source = bitmap;
            }
        }

        private void RegisterIcon()
        {
            // A null `SystemState` yields an empty list rather than an exception.
            foreach (var item in _reportableException.SystemState ?? new List<string>())
            {
                _moduleGroupItemSource.Add(new ViewEventArgs(item));
            }

            this.listLoadedModules.ItemsSource = _moduleGroupItemSource;
        }

        /// <summary>
        /// A column with NaN width is auto-sized. Setting a fixed width and then NaN again makes
        /// the `GridView` measure it against its current rows. Columns with an explicit width are
        /// left alone.
        /// </summary>
        private void SelectVector(GridView gridView)
        {
            foreach (var column in gridView.Columns)
            {
                if (double.IsNaN(column.Width))
                {
                    column.Width = column.ActualWidth;
                    column.Width = double.NaN;
                }
            }
        }

        /// <summary>
        /// Both fields must be non-blank before anything is stored or sent. Each failed check shows
        /// a popup by its field, moves focus there and returns.
        /// </summary>
        private async void btSend_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.tbSupportTicketName.Text))
            {
                var popup = new Popup
                {
                    AllowsTransparency = true,
                    StaysOpen = false,
                    IsOpen = true,
                    PlacementTarget = this.tbSupportTicketName,
                    Child = new WindowDictionary("Please enter your name", "")
                };
                // `StaysOpen = false` closes the popup on an outside click; this handler also
                // closes it when the popup itself is clicked.
                popup.Child.MouseDown += (_, __) => popup.IsOpen = false;
                this.tbSupportTicketName.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(this.tbSupportTicketEmail.Text))
            {
                var popup = new Popup
                {
                    AllowsTransparency = true,
                    StaysOpen = false,
                    IsOpen = true,
                    PlacementTarget = this.tbSupportTicketEmail,
                    Child = new WindowDictionary("Please enter email so we can contact you back", "")
                };
                popup.Child.MouseDown += (_, __) => popup.IsOpen = false;
                this.tbSupportTicketEmail.Focus();
                return;
            }

            // The contact details and image choice are written back to the settings only after
            // validation, so blank values are never kept.
            BuilderStack.EphemeralSettings.SupportTicketName = this.tbSupportTicketName.Text;
            BuilderStack.EphemeralSettings.SupportTicketEmail = this.tbSupportTicketEmail.Text;
            BuilderStack.EphemeralSettings.SupportTicketSendImage = this.cbImage.IsChecked.GetValueOrDefault();
            BuilderStack.EphemeralSettings.LoadConnection();

            var cts = new CancellationTokenSource();

            // The token from `cts` is checked between `CleanIcon`'s steps.
            // `AssemblyResolver.RegisterIcon` gets the same task and source, labelled "Preparing
            // ticket data".
            var awaaaaaaa = this.CleanIcon(cts.Token);
            var awaiter = AssemblyResolver.RegisterIcon("Preparing ticket data", awaaaaaaa, this, null, default(TimeSpan), false, cts, false, PaneSerializer.wrapperCount);

            // `Task.WhenAny` on one task waits for it to finish without rethrowing its failure or
            // cancellation. The state checks below then choose the outcome.
            await Task.WhenAny(awaaaaaaa);
            // A canceled preparation ends quietly, with no message and the window left open.
            if (awaaaaaaa.IsCanceled)
            {
                return;
            }

            if (awaaaaaaa.IsFaulted)
            {
                // On failure, the first inner exception's message is shown and the window stays
                // open, so the user can try again.
                var resDef = MessageBox.Show(this, string.Format("An error happened while preparing your report. Click OK to copy report to clipboard.{0}{0}{1}", Environment.NewLine, awaaaaaaa.Exception.InnerException.Message));
            }
            else
            {
                // On success, any text returned by the submit call is shown in place of the
                // default thanks, and then the window closes.
                var resDef = MessageBox.Show(this, !string.IsNullOrEmpty(awaaaaaaa.Result) ? awaaaaaaa.Result : "Your ticket has been submitted. Thank you.");
                this.Close();
            }
        }

        /// <summary>
        /// Submits the ticket. First it asks `ExceptionLogManager` for an archive of eight log
        /// entries, four per `ProcessOptions` value. If one comes back, it is added to
        /// `extraAttachments`, the caller's list, before that list is passed on.
        /// </summary>
        private async Task<string> DeleteAddin(string name, string email, string displayMessage, string other, string[] modules, List<DialogTree.ToolboxScope> extraAttachments, CancellationToken ct)
        {
            var wpfLogs = new[]
            {
                new MenuItemList(string.Format("{0}", ""), Path.Combine(MenuItemLoader.RegisterIcon(MenuItemLoader.ProcessOptions.addressAvailable), "")),
                new MenuItemList(string.Format("{0}", ""), Path.Combine(MenuItemLoader.RegisterIcon(MenuItemLoader.ProcessOptions.addressAvailable), "")),
                new MenuItemList(string.Format("{0}", ""), Path.Combine(MenuItemLoader.RegisterIcon(MenuItemLoader.ProcessOptions.addressAvailable), "")),
                new MenuItemList(string.Format("{0}", ""), MenuItemLoader.SelectPackage(MenuItemLoader.ProcessOptions.addressAvailable)),
            };
            var coreLogs = new[]
            {
                new MenuItemList(string.Format("{0}", ""), Path.Combine(MenuItemLoader.RegisterIcon(MenuItemLoader.ProcessOptions.lockDisposed), "")),
                new MenuItemList(string.Format("{0}", ""), Path.Combine(MenuItemLoader.RegisterIcon(MenuItemLoader.ProcessOptions.lockDisposed), "")),
                new MenuItemList(string.Format("{0}", ""), Path.Combine(MenuItemLoader.RegisterIcon(MenuItemLoader.ProcessOptions.lockDisposed), "")),
                new MenuItemList(string.Format("{0}", ""), MenuItemLoader.SelectPackage(MenuItemLoader.ProcessOptions.lockDisposed)),
            };

            // The log collection runs on the thread pool through `Task.Run`, so gathering the
            // archive does not block the UI thread.
            DiskSerializer deviceHealthClient = await Task.Run(() => _additionalExceptionInfoProvider.ExceptionLogManager.RegisterIcon(wpfLogs.Concat(coreLogs)));
            if (deviceHealthClient != null) extraAttachments.Add(new DialogTree.ToolboxScope(deviceHealthClient.ZipData, "IxdaRex-Hostname.zip", "IxdaRex-Hostname.zip"));

            try
            {
                // The product info, the result of `PageManager.SplitSymbol`, the contact fields,
                // the diagnostics lines and every attachment, including the log archive, go out in
                // one call. Its string result becomes the ticket message.
                var someStrings = await DialogTree.SplitSymbol(
                    ConditionContext.ProductInfo.AboutInfo,
                    PageManager.SplitSymbol(),
                    name,
                    email,
                    displayMessage,
                    other,
                    modules,
                    extraAttachments.ToArray(),
                    ct
                );

                // Runs only when the submit returns normally. A failure skips it and goes to the
                // rethrow, and `throw;` keeps the original stack trace.
                deviceHealthClient?.SplitSymbol();
	            return someStrings;
			}
            catch
            {
	            throw;
            }
        }

        /// <summary>
        /// Describes the WPF runtime as text. Every exception, including cancellation, is caught
        /// and returned as "Error: ..." rather than thrown.
        /// </summary>
        private async Task<string> SelectPackage(CancellationToken ct)
        {
            string processResult;
            try
            {
                var comHost = new
                {
                    Version = Environment.Version.ToString().Replace($".{Environment.Version.Revision}", ""),
                };
                var dir = Environment.ExpandEnvironmentVariables($@"%ProgramW6432%\dotnet\shared\Microsoft.WindowsDesktop.App\{comHost.Version}\");

                // The directory probe gets a 2.5-second `TimeSpan` and the caller's token.
                var something = await EmulatorDesigner.SplitSymbol(() => WindowLoader.LoadConnection(string.Format("{0}", dir)), TimeSpan.FromSeconds(2.5), ct);
                // Line breaks of either style are accepted and blank lines are dropped. The first
                // two remaining lines are skipped before the text is searched.
                var list = something.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(2).ToList();
                var input = string.Join(Environment.NewLine, list);
                var x = "PresentationFramework, Version=";
                if (input.Contains(x))
                {
                    var version = input.Split(new[] { x }, StringSplitOptions.RemoveEmptyEntries)[1].Split(',')[0];
                    processResult = $"WPF {version}";
                }
                else
                {
                    processResult = input;
                }
            }
            catch (Exception ex)
            {
                processResult = $"Error: {ex.Message}";
            }
            return processResult;
        }

        /// <summary>
        /// Each diagnostics step runs in its own try block, so one failure does not stop the
        /// others. Some failures are dropped and some are recorded as text lines. Cancellation only
        /// takes effect at the `ThrowIfCancellationRequested` checks, because the catch blocks also
        /// swallow cancellation thrown inside a step.
        /// </summary>
        private async Task<string> CleanIcon(CancellationToken ct)
        {
            var modules = _reportableException.SystemState ?? new List<string>();
            // `diagnostics` and `modules` name one list, and when `SystemState` is not null it is
            // the bundle's own list. Every line added below therefore also lands in
            // `_reportableException.SystemState`.
            var diagnostics = modules;

            try
            {
                var remoteDiagnostics = await AspectTable.LoadConnection(IxdaRex.WPF.MainWindow.Instance.LicenseService, ct);
                diagnostics.AddRange(remoteDiagnostics);
            }
            catch
            {
            }

            // Throwing here ends the async task in the Canceled state, which `btSend_Click` checks
            // through `IsCanceled`.
            ct.ThrowIfCancellationRequested();

            try
            {
                var diagService = await AspectTable.RegisterIcon(IxdaRex.WPF.MainWindow.Instance.PingServer, ct);
                diagnostics.Add(diagService);
            }
            catch
            {

            }

            ct.ThrowIfCancellationRequested();

            try
            {
                // Two base folders are always scanned. The custom folder's "services" subfolder is
                // added only when the custom data folder is non-empty and exists, and a failure
                // looking it up leaves just the two.
                var diagnosticsFolders = new List<AspectTable.AspectResolver>
                {
                    new AspectTable.AspectResolver {Path = EmulatorProvider.SplitSymbol(MenuItemLoader.ProcessOptions.addressAvailable, true), Description = "AppDomain BaseDirectory"},
                    new AspectTable.AspectResolver {Path = EmulatorProvider.SplitSymbol(MenuItemLoader.ProcessOptions.lockDisposed, true), Description = "Working Directory"},
                };

                try
                {
                    var customDataFolder = IxdaRex.WPF.MainWindow.Instance.PingServer.GetCustomDataFolder();
                    if (!string.IsNullOrEmpty(customDataFolder) && Directory.Exists(customDataFolder))
                    {
                        diagnosticsFolders.Add(new AspectTable.AspectResolver { Path = Path.Combine(customDataFolder, "services"), Description = "Custom services" });
                    }
                }
                catch
                {

                }

                var theDiagnostics = await AspectTable.SelectVector(diagnosticsFolders, ct);

                if (!string.IsNullOrEmpty(theDiagnostics))
                {
                    modules.Add(theDiagnostics);
                }
            }
            catch (Exception ex)
            {
                // A failed folder scan becomes a diagnostics line rather than an error, so the
                // ticket still goes out.
                modules.Add($"Failed to get diagnostics locally: {ex.Message}");
            }

            ct.ThrowIfCancellationRequested();
            try
            {
                var customDataFolder = IxdaRex.WPF.MainWindow.Instance.PingServer.GetCustomDataFolder();
                if (!string.IsNullOrEmpty(customDataFolder))
                {
                    diagnostics.Add($"CustomDataFolder: {customDataFolder}");
                }
            }
            catch (Exception ex)
            {
                diagnostics.Add($"Failed to get CustomDataFolder: {ex.Message}");
            }

            ct.ThrowIfCancellationRequested();

            try
            {
                var remotingThatIFound = await AspectTable.SplitSymbol(IxdaRex.WPF.MainWindow.Instance.PingServer, ct);
                if (!string.IsNullOrEmpty(remotingThatIFound))
                {
                    diagnostics.Add(remotingThatIFound);
                }
            }
            catch
            {

            }

            ct.ThrowIfCancellationRequested();

            try
            {
                diagnostics.Add($"RemoteService Exists: {IxdaRex.WPF.MainWindow.Instance.IsRemoting}, ServiceIsConnected(): {IxdaRex.WPF.MainWindow.Instance.ServiceIsConnected}");
            }
            catch
            {

            }

            ct.ThrowIfCancellationRequested();
            try
            {
                var dotnetRuntime = await this.SelectPackage(ct);
                diagnostics.Add($"RuntimeVersions {dotnetRuntime}");
            }
            catch
            {

            }

            ct.ThrowIfCancellationRequested();

            try
            {
                var energyTime = System.Environment.GetEnvironmentVariable("IXDAREX_ENERGY_TIME");
                // An unset or empty variable is reported as the default rather than as a blank
                // value.
                energyTime = string.IsNullOrEmpty(energyTime) ? " set to default" : energyTime;
                diagnostics.Add($"IXDAREX_ENERGY_TIME value: {energyTime}");
            }
            catch (Exception ex)
            {
                diagnostics.Add($"IXDAREX_ENERGY_TIME value: {ex.Message}");
            }

            // Product info comes first, then every gathered line, each prefixed "Diagnostics: ".
            // For example, "CustomDataFolder: D:\x" becomes "Diagnostics: CustomDataFolder: D:\x".
            var diagnosticSection = new[] { $"ProductInfo: {ConditionContext.ProductInfo.AboutInfo}" }
                .Concat(diagnostics)
                .Select(d => $"Diagnostics: {d}")
                .ToList();

            var toolboxScopeList = new List<DialogTree.ToolboxScope>();
            foreach (var extra in this.ExtraAttachments)
            {
                toolboxScopeList.Add(extra);
            }

            // The screenshot is attached only when the bundle has one and the image box is
            // checked. The exception context zip is always attached last, and `DeleteAddin` may
            // add the log archive after it.
            if (_reportableException.Screenshot != null)
            {
                if (this.cbImage.IsChecked.GetValueOrDefault())
                {
                    toolboxScopeList.Add(new DialogTree.ToolboxScope(_reportableException.Screenshot, "IxdaRex-Screenshot.jpg", $"{_reportableException.Id}.png"));
                }
            }

            toolboxScopeList.Add(new DialogTree.ToolboxScope(_reportableException.ToZip(), "IxdaRex-ExceptionContext.zip", "IxdaRex-ExceptionContext.zip"));

            var name = this.tbSupportTicketName.Text;
            var email = this.tbSupportTicketEmail.Text;
            var other = this.tbOther.Text;
            return await this.DeleteAddin(name, email, _reportableException.ShortDisplayMessage, other, diagnosticSection.ToArray(), toolboxScopeList, ct);
        }

        private void btEditScreenshot_Click(object sender, RoutedEventArgs e)
        {
            // A new GUID name per click gives each edit session its own temp file.
            var editableScreenshot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");
            using (var writer = new FileStream(editableScreenshot, FileMode.Create))
            {
                writer.Write(this._reportableException.Screenshot, 0, (int)this._reportableException.Screenshot.LongLength);
            }

            // Watches only that one file for writes. Its handler runs on a watcher thread, not the
            // UI thread.
            var watcher = new FileSystemWatcher
            {
                Path = Path.GetDirectoryName(editableScreenshot),
                Filter = Path.GetFileName(editableScreenshot),
                NotifyFilter = NotifyFilters.LastWrite
            };
            watcher.Changed += new FileSystemEventHandler(OnScreenshotChanged);
            watcher.EnableRaisingEvents = true;

            try
            {
                // Opens the file with its shell "open" handler; if no program can be started, the
                // click does nothing more.
                var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(editableScreenshot) { Verb = "open" });
            }
            catch
            {

            }
        }

        private void OnScreenshotChanged(object source, FileSystemEventArgs e)
        {
            byte[] screenshot;
            try
            {
                // An `IOException` skips this event, as the existing comment below explains.
                screenshot = File.ReadAllBytes(e.FullPath);
            }
            catch (IOException)
            {
                // The editor may still hold the file; a later change event brings the saved image.
                return;
            }

            // The new bytes are stored and decoded on the UI thread, so the bundle and the
            // displayed image change together and a later ticket sends the edited image.
            this.Dispatcher.Invoke(() =>
            {
                _reportableException.Screenshot = screenshot;
                this.LoadConnection();
            });
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The edit button is shown only on the screenshot tab. `Hidden` keeps its layout
            // space, unlike `Collapsed`.
            if (this.tiScreenshot.IsSelected)
            {
                this.btEditScreenshot.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btEditScreenshot.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void btCopy_Click(object sender, RoutedEventArgs e)
        {
            // Puts the whole bundle on the clipboard as indented JSON.
            System.Windows.Clipboard.SetDataObject(this._reportableException.ToJson(Formatting.Indented));
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process at once with exit code 100.
            Environment.Exit(100);
            this.DialogResult = true;
            this.Close();
        }
    }
}
