/*
 * Collects a username and license key, checks them, activates the license and then restarts the
 * application. Enter in either box or the activate button runs GeneratePage, and Escape is routed
 * as the cancel button. Input errors show a popup anchored to the offending box, which
 * ResolveAssembly closes; the single popup field keeps at most one notice open at a time. When the
 * window was opened through FreeNetwork, the outcome goes back to the caller as a DirectoryContext
 * instead of being applied here.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using IxdaRex.Core;
using IxdaRex.Core.Extensions;
using System.Windows.Input;
using IxdaRex.Core.Localization;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using IxdaRex.Core.Controller;
using IxdaRex.Core.Licensing;
using LocalizationResources;
using IxdaRex.WPF;
using Seldevel.Licensing;
using Seldevel.Licensing.KeyValidator;

namespace IxdaRex
{
    public class ConfigSettings : EditorLoader
    {
        TextBox usernameBox;
        TextBox licenseKeyBox;

        /// <summary>
        /// The base view is loaded by the same tag used to find the key box, and both boxes share
        /// one key handler so Enter and Escape behave the same in each.
        /// </summary>
        public ConfigSettings(ServerConnection connection) : base(connection, "btnActivateCurrentLicense")
        {
            usernameBox = brd.Inputs.GetInputByTagID("tbUsername").TextBox;
            licenseKeyBox = brd.Inputs.GetInputByTagID("btnActivateCurrentLicense").TextBox;

            usernameBox.KeyDown += new KeyEventHandler(TbUsername_KeyDown);
            usernameBox.Text = connection.License.Username;

            licenseKeyBox.Text = connection.License.LicenseKeyCode;
            licenseKeyBox.KeyDown += new KeyEventHandler(TbUsername_KeyDown);

            var focused = usernameBox.Focus();
        }

        private void TbUsername_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                GeneratePage();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape reuses the base class's cancel handling, which closes the window.
                SplitSymbol("btnCancel");
            }
        }

        protected override void SplitSymbol(string tag)
        {
            if (string.Equals(tag, "btnActivateCurrentLicense", StringComparison.OrdinalIgnoreCase))
            {
                GeneratePage();
            }
            else
            {
                base.SplitSymbol(tag);
            }
        }

        Popup popup;

        public void CleanMethod(TextBox textBox, string message, string detail)
        {
            // Any earlier notice is closed first, so the popup field never loses track of an open
            // popup.
            ResolveAssembly();

            var notice = new WindowDictionary(message, detail);
            // Clicking the notice or typing in the box dismisses it.
            notice.MouseDown += (s, e) => ResolveAssembly();
            textBox.KeyDown += (sender, e) => ResolveAssembly();

            // The box is enabled and focused here because GeneratePage disabled both boxes before
            // validating.
            textBox.IsEnabled = true;
            var focused = textBox.Focus();

            // The popup is created through the dispatcher, so it opens only after the current
            // handler has returned.
            var operation = Dispatcher.BeginInvoke((Action)(() =>
            {
                popup = new System.Windows.Controls.Primitives.Popup
                {
                    AllowsTransparency = true,
                    StaysOpen = false,
                    IsOpen = true,
                    PlacementTarget = textBox,
                    Child = notice
                };
            }));
        }

        public void ResolveAssembly()
        {
            if (popup != null)
            {
                popup.IsOpen = false;
                popup = null;
            }
        }

        async void GeneratePage()
        {
            try
            {
                // Both boxes stay disabled while the awaited validation runs, which blocks a
                // second activation; the finally block enables them again on every exit, including
                // the early returns.
                licenseKeyBox.IsEnabled = false;
                usernameBox.IsEnabled = false;

                string username = usernameBox.Text;
                if (string.IsNullOrWhiteSpace(username))
                {
                    CleanMethod(usernameBox, IxdaRex.Core.PPLocalizationResources.FindItem("licenseErrorNoUsername"), "");
                    return;
                }

                string licenseKey = licenseKeyBox.Text;
                if (string.IsNullOrWhiteSpace(licenseKey))
                {
                    CleanMethod(licenseKeyBox, IxdaRex.Core.PPLocalizationResources.FindItem("licenseErrorNoLicenseKey"), "");
                    return;
                }

                string outReason;
                BitmapManager bundle;
                // A local check runs before the awaited validation; when it fails without giving a
                // reason, the generic invalid-key message is used instead.
                if (!SearchComponent.CanApplyLicenseKey(licenseKey, out bundle, out outReason))
                {
                    if (string.IsNullOrEmpty(outReason))
                    {
                        outReason = IxdaRex.Core.PPLocalizationResources.FindItem("licenseErrorInvalidLicenseKey");
                    }

                    CleanMethod(licenseKeyBox, outReason, IxdaRex.Core.PPLocalizationResources.FindItem("licenseErrorInvalidLicenseKey"));
                    return;
                }

                var license = await SearchComponent.ValidateLicenseKey(licenseKey, username, null, MenuItemResolver.wrapperCount);
                if (license.ExceptionBundle != null)
                {
                    // A validation error stops activation only when the pre-check result asks for
                    // it; otherwise the flow continues with the returned license.
                    if (bundle.RegisterIcon)
                    {
                        var act = MessageBox.Show(license.ExceptionBundle.ShortDisplayMessage, BuilderStack.AppName, MessageBoxButton.OK);
                        return;
                    }
                }

                bool apply = true;
                LicenseStatusMode mode = license.AttemptedMode;
                // If the license would change the effective mode, the user must confirm it;
                // cancelling sets apply to false, so nothing is applied and no restart happens.
                if (UnregisterBitmap.EffectiveMode != license.AttemptedMode)
                {
                    if (EditorLoader.ShowResource(license.AttemptedMode))
                    {
                        mode = license.AttemptedMode;
                        apply = true;
                    }
                    else
                    {
                        apply = false;
                    }
                }

                if (apply)
                {
                    // In the FreeNetwork flow the caller applies the result; SelectVector stores
                    // it and closes the window.
                    if (addressAvailable)
                    {
                        var context = new DirectoryContext { ActionTaken = SymbolTable.containerList, NewLicense = license, EffectiveMode = mode };
                        SelectVector(context);
                    }
                    else
                    {
                        IxdaRex.WPF.MainWindow.Instance.ListPane();
                        license.Apply(mode);
                        Close();
                    }

                    // Both paths end by starting a new instance of the application and shutting
                    // down the current one.
                    var cfg = Process.Start(Application.ResourceAssembly.Location, Environment.GetCommandLineArgs().ToString());
                    Application.Current.Shutdown();
                }

                bundle = null;

            }
            catch (Exception e)
            {
                MainWindow.ExceptionHandler.ListPane(e);
            }
            finally
            {
                licenseKeyBox.IsEnabled = true;
                usernameBox.IsEnabled = true;
            }
        }

    }
}
