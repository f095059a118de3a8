/*
 * Base window for the license screens: it tracks every open instance in a static list, maps button
 * tags to license actions, and reports the outcome as a DirectoryContext in Result. Callers that
 * need an outcome open it through FreeNetwork, which sets addressAvailable and bqi before showing
 * it modally; the closing handler then fills in a default Result. Mode changes are confirmed
 * through ShowResource and end with the application restarting. GenerateStore closes all open
 * instances at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using IxdaRex.Core;
using IxdaRex.Core.Localization;
using System.Windows.Input;
using System.Windows.Media;
using Seldevel.Licensing;
using Seldevel.Licensing.KeyValidator;
using IxdaRex.Core.Licensing;
using System.Runtime.CompilerServices;
using IxdaRex.Core.Controller;
using Seldevel.Utility;
using Seldevel.Controller;

namespace IxdaRex
{
    public class EditorLoader : ViewDictionary
    {
        /// <summary>
        /// Each instance is added in the constructor and removed in the Closed handler, so the list
        /// holds only windows that have not yet closed.
        /// </summary>
        private static List<EditorLoader> openWindows = new List<EditorLoader>();

        public EditorLoader(ServerConnection connection, string viewId) : base(connection, viewId)
        {
            Owner = IxdaRex.WPF.MainWindow.Instance;
            Closed += new EventHandler(LicenseWindow_Closed);
            Closing += new CancelEventHandler(LicenseWindow_Closing);
            openWindows.Add(this);
        }

        DirectoryContext result;
        public DirectoryContext Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        public bool addressAvailable;

        /// <summary>
        /// When false, closing without a Result first asks the user to accept free mode;
        /// FreeNetwork and GenerateStore set it.
        /// </summary>
        public bool bqi = true;

        public ILicense UnregisterBitmap
        {
            get { return brg.LicenseService.GetCurrent(); }
        }

        public ILicenseService SearchComponent
        {
            get { return brg.LicenseService; }
        }

        /// <summary>
        /// Hook for subclasses around the permission label actions; the base version simply runs
        /// the action.
        /// </summary>
        protected virtual void RegisterIcon(Action action)
        {
            action();
        }

        protected virtual void SelectVector(DirectoryContext context)
        {
            Result = context;
            Close();
        }

        /// <summary>
        /// Disables every Button below parent in the visual tree, depth first, so no further clicks
        /// arrive while the awaited revalidation runs.
        /// </summary>
        protected void UnregisterDisk(Visual parent)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                Visual child = ((Visual)VisualTreeHelper.GetChild(parent, i));
                if (child is Button)
                {
                    (child as Button).IsEnabled = false;
                }

                UnregisterDisk(child);
            }
        }

        protected override void SplitSymbol(string tag)
        {
            LicenseStatusMode? mode = null;
            switch (tag)
            {
                case "btnValidateLicenseKey":
                    // Acts only in the FreeNetwork flow, where it closes the window with a
                    // lockDisposed result.
                    if (addressAvailable) SelectVector(new DirectoryContext { ActionTaken = SymbolTable.lockDisposed });
                    break;
                case "btnCancel":
                    Close();
                    break;
                case "btnGetFreeLicense":
                    UnregisterDisk(this);
                    IncreaseToolbar();
                    break;
                case "btnGetFreeModeLicense":
                    mode = LicenseStatusMode.Free;
                    break;
                case "btnGetStandardModeLicense":
                    mode = LicenseStatusMode.Standard;
                    break;
                case "btnGetProModeLicense":
                    mode = LicenseStatusMode.Professional;
                    break;
                case "btnViewPrivacyPolicy":
                    var ctx = new DomainCollection();
                    var dialogResult = ctx.ShowDialog();
                    break;
                case "PermissionTelemetryModeLabel":
                    RegisterIcon(EditMenu);
                    break;
                case "PermissionDiagnosticModeLabel":
                    RegisterIcon(SaveAssembly);
                    break;
            }

            // Only the three mode buttons set mode; for example, choosing Standard while Standard
            // is already effective just shows a notice.
            if (mode.HasValue)
            {
                if (mode.Value == UnregisterBitmap.EffectiveMode)
                {
                    var messageResult = MessageBox.Show(IxdaRex.Core.PPLocalizationResources.FindItem("licenseMsgAlreadyUsingMode"), BuilderStack.AppName, MessageBoxButton.OK);
                }
                else if (ShowResource(mode.Value))
                {
                    // In the FreeNetwork flow the chosen mode goes back to the caller; otherwise
                    // the mode is changed here, after the main window's ListPane call and after
                    // this window closes.
                    if (addressAvailable)
                    {
                        var context = new DirectoryContext { ActionTaken = SymbolTable.addressAvailable, EffectiveMode = mode.Value };
                        if (context != null)
                        {
                            SelectVector(context);
                        }
                    }
                    else
                    {
                        IxdaRex.WPF.MainWindow.Instance.ListPane();
                        Close();
                        var newLicense = SearchComponent.ChangeEffectiveMode(mode.Value);
                    }

                    // Either branch restarts the application after a confirmed mode change.
                    var cfg = Process.Start(Application.ResourceAssembly.Location, Environment.GetCommandLineArgs().ToString());
                    Application.Current.Shutdown();
                }
            }
        }

        protected virtual void LicenseWindow_Closing(object sender, CancelEventArgs e)
        {
            // With no Result and closing not freely allowed, the user must accept free mode;
            // Cancel keeps the window open.
            if (Result == null)
            {
                if (!bqi)
                {
                    if (CleanMenuItem())
                    {
                        Result = new DirectoryContext { ActionTaken = SymbolTable.lockDisposed };
                    }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Makes sure a FreeNetwork caller gets a non-null Result, defaulting to wrapperCount.
            if (addressAvailable && Result == null)
            {
                Result = new DirectoryContext { ActionTaken = SymbolTable.wrapperCount };
            }
        }

        private void LicenseWindow_Closed(object sender, EventArgs e)
        {
            openWindows.Remove(this);
        }

        /// <summary>
        /// Shows the window modally and returns whatever Result the buttons or the closing handler
        /// set; passing allowClose as true lets the user close without the free-mode prompt.
        /// </summary>
        public DirectoryContext FreeNetwork(bool allowClose = false)
        {
            addressAvailable = true;
            bqi = allowClose;
            var dialogResult = ShowDialog();
            return Result;
        }

        /// <summary>
        /// Closes every tracked window by always taking the first entry, which relies on each
        /// Closed handler removing it from the list; Result is set first, so the base closing
        /// handler does not prompt.
        /// </summary>
        public static void GenerateStore(bool force = true)
        {
            while (openWindows.Count > 0)
            {
                openWindows[0].bqi = !force;
                openWindows[0].Result = new DirectoryContext { ActionTaken = SymbolTable.activeVersion };
                openWindows[0].Close();
            }
        }

        public static bool CleanMenuItem()
        {
            return MessageBox.Show(IxdaRex.Core.PPLocalizationResources.FindItem("licenseModeFreeNotice"), BuilderStack.AppName, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Picks the free-mode warning when the target mode's name is Free and the general notice
        /// otherwise, and returns true only when the user presses OK.
        /// </summary>
        public static bool ShowResource(LicenseStatusMode mode)
        {
            string message = IxdaRex.Core.PPLocalizationResources.FindItem("licenseChangingModesNotice");
            if (mode.ToString() == "Free")
            {
                message = IxdaRex.Core.PPLocalizationResources.FindItem("licenseChangingToFreeModeNotice");
            }
            return MessageBox.Show(message, BuilderStack.AppName, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Revalidates the current key and username and hands the new license back through
        /// SelectVector; ShowSymbol does the same but passes the current license's override key as
        /// the last argument.
        /// </summary>
        protected async void IncreaseToolbar()
        {
            var licensenew = await SearchComponent.ValidateLicenseKey(UnregisterBitmap.LicenseKeyCode, UnregisterBitmap.Username, null, MenuItemResolver.wrapperCount);
            SelectVector(new DirectoryContext { ActionTaken = SymbolTable.containerList, NewLicense = licensenew });
        }

        protected async void ShowSymbol()
        {
            var licensenew = await SearchComponent.ValidateLicenseKey(UnregisterBitmap.LicenseKeyCode, UnregisterBitmap.Username, null, UnregisterBitmap.OveruseOverrideKey);
            SelectVector(new DirectoryContext { ActionTaken = SymbolTable.containerList, NewLicense = licensenew });
        }

        void EditMenu() => new CommandConverter(brg) { Owner = this }.ShowDialog();

        /// <summary>
        /// Opens the activation window as a child; in the FreeNetwork flow a non-null outcome from
        /// it becomes this window's own Result.
        /// </summary>
        void SaveAssembly()
        {
            if (addressAvailable)
            {
                var context = new ConfigSettings(brg) { Owner = this }.FreeNetwork(true);
                if (context != null)
                {
                    SelectVector(context);
                }
            }
            else
            {
                var cfg = new ConfigSettings(brg) { Owner = this }.ShowDialog();
            }
        }
    }
}
