/*
 * A StreamSet window for entering a username and license key, prefilled from the connection's
 * current license. Enter in either box, or one page command, starts RegisterLicense, while Escape
 * is routed through the command handler. RegisterLicense disables both boxes, checks the inputs
 * and the key, and reports problems through ExtractAssembly's popup. It then validates the key
 * asynchronously and, on success, either hands a WindowEditor to LoadPackage or applies the
 * license itself, then restarts the application with the same arguments.
 */
namespace IxdaRex
{
    using LiteHtmlSharp.Wpf;
    using IxdaRex.WPF;
    using Seldevel.Controller;
    using Seldevel.Licensing;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;

    public class ToolbarService : StreamSet
    {
        private TextBox usernameBox;
        private TextBox licenseKeyBox;
        private Popup errorPopup;

        public ToolbarService(ServerConnection connection)
          : base(connection, ImageStream.ReduceMethod(96103))
        {
            // Both boxes are inputs of the loaded page, looked up by tag ID. The key box's tag is
            // the same string as the page name given to the base constructor.
            this.usernameBox = this.brd.Inputs.GetInputByTagID(ImageStream.ReduceMethod(89324)).TextBox;
            this.licenseKeyBox = this.brd.Inputs.GetInputByTagID(ImageStream.ReduceMethod(96103)).TextBox;
            // One KeyDown handler serves both boxes, so Enter submits from either.
            this.usernameBox.KeyDown += new KeyEventHandler(this.TbUsername_KeyDown);
            this.usernameBox.Text = connection.License.Username;
            this.licenseKeyBox.Text = connection.License.LicenseKeyCode;
            this.licenseKeyBox.KeyDown += new KeyEventHandler(this.TbUsername_KeyDown);
            this.usernameBox.Focus();
        }

        private void TbUsername_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape does not match the command checked in ReduceMethod, so it ends up in the base
            // handler.
            if (e.Key == Key.Return)
                this.RegisterLicense();
            else if (e.Key == Key.Escape)
                this.ReduceMethod(ImageStream.ReduceMethod(95150));
        }

        protected override void ReduceMethod(string command)
        {
            if (string.Equals(command, ImageStream.ReduceMethod(96090), StringComparison.OrdinalIgnoreCase))
                this.RegisterLicense();
            else
                base.ReduceMethod(command);
        }

        /// <summary>
        /// Closes any earlier popup, then re-enables and focuses the target box, which
        /// RegisterLicense disabled. The Popup is created later on the dispatcher at the priority
        /// from MemoryTable.ReduceMethod(0). With StaysOpen false an outside click closes it, and a
        /// click on its content or a key in the box also closes it.
        /// </summary>
        public void ExtractAssembly(TextBox target, string message, string details)
        {
            this.DeleteDevice();
            FormSettings popupContent = new FormSettings(message, details);
            target.IsEnabled = true;
            target.Focus();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.errorPopup = new Popup()
                {
                    AllowsTransparency = true,
                    StaysOpen = false,
                    IsOpen = true,
                    PlacementTarget = target,
                    Child = popupContent
                };
            }), MemoryTable.ReduceMethod(0));
            popupContent.MouseDown += (s, e) => this.DeleteDevice();
            target.KeyDown += (sender, e) => this.DeleteDevice();
        }

        /// <summary>
        /// Returns at once when no popup is held; otherwise it closes the popup and drops the
        /// reference, so a second call does nothing.
        /// </summary>
        public void DeleteDevice()
        {
            if (this.errorPopup == null)
                return;
            this.errorPopup.IsOpen = false;
            this.errorPopup = null;
        }

        /// <summary>
        /// Being async void, no caller can observe its exceptions, so the catch reports them
        /// through MainWindow.ExceptionHandler. The finally re-enables both boxes on every exit,
        /// including the early returns.
        /// </summary>
        private async void RegisterLicense()
        {
            this.licenseKeyBox.IsEnabled = false;
            this.usernameBox.IsEnabled = false;
            try
            {
                string username = this.usernameBox.Text;
                if (string.IsNullOrWhiteSpace(username))
                {
                    this.ExtractAssembly(this.usernameBox, ImageStream.ReduceMethod(165732), "");
                    return;
                }
                string licenseKey = this.licenseKeyBox.Text;
                if (string.IsNullOrWhiteSpace(licenseKey))
                {
                    this.ExtractAssembly(this.licenseKeyBox, ImageStream.ReduceMethod(165789), "");
                    return;
                }
                TextFileLoader keyInfo;
                string error;
                // The key is checked here before any validation call. An empty refusal message is
                // replaced by a fixed text.
                if (!this.SplitClient.CanApplyLicenseKey(licenseKey, out keyInfo, out error))
                {
                    if (string.IsNullOrEmpty(error))
                        error = ImageStream.ReduceMethod(165844);
                    this.ExtractAssembly(this.licenseKeyBox, error, ImageStream.ReduceMethod(165885));
                    return;
                }
                // Awaited, so the UI thread keeps running while the boxes stay disabled.
                ILicense result = await this.SplitClient.ValidateLicenseKey(licenseKey, username, null, ConditionStream.keywordsList);
                // A validation error stops the flow with a message box only when the pre-check's
                // UpdateMemory is set; otherwise execution continues with the result.
                if (result.ExceptionBundle != null && keyInfo.UpdateMemory)
                {
                    MessageBox.Show(result.ExceptionBundle.ShortDisplayMessage, MethodQueue.AppName, MessageBoxButton.OK);
                    return;
                }
                bool flag = true;
                LicenseStatusMode attemptedMode = result.AttemptedMode;
                // When the attempted mode differs from the current effective mode,
                // StreamSet.CleanFile decides whether it may be used. If it returns false, nothing
                // is applied and no restart happens.
                if (this.LoadBitmap.EffectiveMode != result.AttemptedMode)
                {
                    if (StreamSet.CleanFile(result.AttemptedMode))
                        attemptedMode = result.AttemptedMode;
                    else
                        flag = false;
                }
                if (flag)
                {
                    // With pathHandle set, the result goes back to the owner as a WindowEditor for
                    // the owner to apply. Otherwise this window applies the license and closes.
                    if (this.pathHandle)
                    {
                        this.LoadPackage(new WindowEditor()
                        {
                            ActionTaken = StreamQueue.versionLength,
                            NewLicense = result,
                            EffectiveMode = attemptedMode
                        });
                    }
                    else
                    {
                        MainWindow.Instance.TestDirectory();
                        result.Apply(attemptedMode);
                        this.Close();
                    }
                    // Skips the executable path at index 0 and wraps each argument in quotes. For
                    // example, [app.exe, a b, c] gives "a b" "c". The new process starts from
                    // Application.ResourceAssembly's location before this one shuts down.
                    string arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(arg => "\"" + arg + "\""));
                    System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, arguments);
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                MainWindow.ExceptionHandler.TestDirectory(ex);
            }
            finally
            {
                this.licenseKeyBox.IsEnabled = true;
                this.usernameBox.IsEnabled = true;
            }
        }
    }
}
