using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LiteHtmlSharp.Wpf;
using Seldevel.Controller;
using Seldevel.Licensing;

namespace IxdaRex
{
    /// <summary>
    /// Base of the licence and welcome pages: an HTML window (MenuContext) whose page commands
    /// validate the licence key, change the licence mode or close the window. Shown with
    /// FreeNetwork it returns what the user chose instead of applying it.
    /// </summary>
    public class StreamSet : MenuContext
    {
        private static List<StreamSet> openWindows = new List<StreamSet>();
        private WindowEditor result;

        /// <summary>
        /// True while the window is shown for a result (FreeNetwork).
        /// </summary>
        public bool pathHandle;

        /// <summary>
        /// False when the window may not close without a result.
        /// </summary>
        public bool canClose = true;

        public StreamSet(ServerConnection connection, string page) : base(connection, page)
        {
            Owner = IxdaRex.WPF.MainWindow.Instance;
            Closed += new EventHandler(LicenseWindow_Closed);
            Closing += new CancelEventHandler(LicenseWindow_Closing);
            openWindows.Add(this);
        }

        /// <summary>
        /// The page's HTML panel.
        /// </summary>
        protected LiteHtmlPanel brd
        {
            get { return htmlPanel; }
        }

        public WindowEditor Result
        {
            get { return result; }
            set { result = value; }
        }

        public ILicense LoadBitmap
        {
            get { return Connection.LicenseService.GetCurrent(); }
        }

        public ILicenseService SplitClient
        {
            get { return Connection.LicenseService; }
        }

        /// <summary>
        /// Runs the action of a clicked link.
        /// </summary>
        protected virtual void UpdateMemory(Action action)
        {
            action();
        }

        /// <summary>
        /// Hands the result to the caller of FreeNetwork and closes.
        /// </summary>
        protected virtual void LoadPackage(WindowEditor context)
        {
            Result = context;
            Close();
        }

        /// <summary>
        /// Disables every button of the window, so a request cannot be sent twice.
        /// </summary>
        protected static void ReducePlugin(Visual parent)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);
                if (child is Button)
                {
                    (child as Button).IsEnabled = false;
                }

                ReducePlugin(child);
            }
        }

        protected override void ReduceMethod(string command)
        {
            LicenseStatusMode? mode = null;
            switch (command)
            {
                case "btnvalidatelicensekey":
                    if (pathHandle) LoadPackage(new WindowEditor { ActionTaken = StreamQueue.keywordsList });
                    break;
                case "btncancel":
                    Close();
                    break;
                case "btngetfreelicense":
                    ReducePlugin(this);
                    AddOptions();
                    break;
                case "btngetfreemodelicense":
                    mode = LicenseStatusMode.Free;
                    break;
                case "btngetstandardmodelicense":
                    mode = LicenseStatusMode.Standard;
                    break;
                case "btngetpromodelicense":
                    mode = LicenseStatusMode.Professional;
                    break;
            }

            if (mode.HasValue)
            {
                if (mode.Value == LoadBitmap.EffectiveMode)
                {
                    MessageBox.Show("This licence mode is already in use.", MethodQueue.AppName, MessageBoxButton.OK);
                }
                else if (CleanFile(mode.Value))
                {
                    if (pathHandle)
                    {
                        LoadPackage(new WindowEditor { ActionTaken = StreamQueue.pathHandle, EffectiveMode = mode.Value });
                    }
                    else
                    {
                        IxdaRex.WPF.MainWindow.Instance.TestDirectory();
                        Close();
                        SplitClient.ChangeEffectiveMode(mode.Value);
                    }

                    string arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(arg => "\"" + arg + "\""));
                    System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, arguments);
                    Application.Current.Shutdown();
                }
            }
        }

        protected virtual void LicenseWindow_Closing(object sender, CancelEventArgs e)
        {
            if (Result == null && !canClose)
            {
                // Closing without a result falls back to the free mode, when the user agrees.
                if (MessageBox.Show("Without a licence the program runs in the free mode.", MethodQueue.AppName, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    Result = new WindowEditor { ActionTaken = StreamQueue.keywordsList };
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }

            if (pathHandle && Result == null)
            {
                Result = new WindowEditor { ActionTaken = StreamQueue.userData };
            }
        }

        private void LicenseWindow_Closed(object sender, EventArgs e)
        {
            openWindows.Remove(this);
        }

        /// <summary>
        /// Shows the window modally and returns what the user chose; null when nothing was.
        /// </summary>
        public WindowEditor FreeNetwork(bool allowClose = false)
        {
            pathHandle = true;
            canClose = allowClose;
            ShowDialog();
            return Result;
        }

        /// <summary>
        /// Closes every open licence window, giving each the result "closed by the program".
        /// </summary>
        public static void GenerateStore(bool force = true)
        {
            while (openWindows.Count > 0)
            {
                openWindows[0].canClose = !force;
                openWindows[0].Result = new WindowEditor { ActionTaken = StreamQueue.nodeMap };
                openWindows[0].Close();
            }
        }

        /// <summary>
        /// Asks the user to confirm a change of the licence mode.
        /// </summary>
        public static bool CleanFile(LicenseStatusMode mode)
        {
            string message = mode == LicenseStatusMode.Free
                ? "The program restarts in the free mode."
                : "The program restarts in the new licence mode.";
            return MessageBox.Show(message, MethodQueue.AppName, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Validates the current licence key again and hands the new licence on.
        /// </summary>
        protected async void AddOptions()
        {
            var license = await SplitClient.ValidateLicenseKey(LoadBitmap.LicenseKeyCode, LoadBitmap.Username, null, null);
            LoadPackage(new WindowEditor { ActionTaken = StreamQueue.versionLength, NewLicense = license });
        }

        /// <summary>
        /// As AddOptions, with the licence's overuse override key.
        /// </summary>
        protected async void SearchSelection()
        {
            var license = await SplitClient.ValidateLicenseKey(LoadBitmap.LicenseKeyCode, LoadBitmap.Username, null, LoadBitmap.OveruseOverrideKey);
            LoadPackage(new WindowEditor { ActionTaken = StreamQueue.versionLength, NewLicense = license });
        }
    }
}
