using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using LiteHtmlSharp.Wpf;
using IxdaRex.WPF;
using Seldevel.Controller;
using Seldevel.Licensing;

namespace IxdaRex
{
    public partial class MenuContext : Window
    {
        /// <summary>
        /// Raised with the closing window whenever any instance closes, so listeners can drop their
        /// references.
        /// </summary>
        public static NetworkAttribute BrowserWindowClosed;

        protected LiteHtmlPanel htmlPanel;
        public IPingServer PingServer;
        public ServerConnection Connection;

        private Dictionary<string, object> templateModel = new Dictionary<string, object>();
        protected AssistantToken resourceLoader = new AssistantToken();
        private AssemblyService pageInfo = new AssemblyService();

        public static readonly string MasterCss = ScreenResources.Resources.GetString("MasterCss", true);

        public MenuContext(ServerConnection connection)
        {
            Connection = connection;
            PingServer = connection.PingServer;

            ILicense license = Connection.LicenseService.GetCurrent();
            // Locked before being placed in the template model that every page render reads.
            license.LockLicense();
            templateModel.Add("License", license);
            templateModel.Add("Page", pageInfo);
            templateModel.Add("LicenseType", new LicenseTypeShim());
            templateModel.Add("SubscriptionStatus", new SubscriptionStatusShim());

            InitializeComponent();

            scrollViewer.PreviewMouseMove += OnMouseMove;
            scrollViewer.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        public MenuContext(ServerConnection connection, string page) : this(connection)
        {
            int width = 0;
            int height = 0;
            resourceLoader.IncreaseAddin(page, out width, out height);

            // Window size is the page size plus the border margins, e.g. a 400x300 page with 10
            // margins gives 420x320.
            this.Width = width + border.Margin.Left + border.Margin.Right;
            this.Height = height + border.Margin.Top + border.Margin.Bottom;

            // The panel must exist before UncheckGroup, which throws when it is null.
            htmlPanel = ClearOutline();

            scrollViewer.Width = width;
            scrollViewer.Height = height;
            border.Width = width;
            border.Height = height;

            UncheckGroup("page://" + page + "#start");
        }

        public virtual LiteHtmlPanel ClearOutline(ScrollViewer viewer = null)
        {
            htmlPanel = new LiteHtmlPanel(viewer ?? scrollViewer, MasterCss, resourceLoader, true);
            htmlPanel.LinkClicked += OnLinkClicked;
            return htmlPanel;
        }

        protected virtual void UncheckGroup(string page)
        {
            if (htmlPanel == null)
                throw new Exception("The HTML panel has not been created.");

            // The page info is filled in first, so the template of the page being rendered reads
            // this page's info.
            pageInfo.keywordsList = PathStack.SelectPackage(Connection.LicenseService.GetCurrent());
            pageInfo.versionLength = Path.GetFileNameWithoutExtension(page);
            pageInfo.userData = "Windows";
            pageInfo.pathHandle = resourceLoader.TestDirectory(page);

            string html = resourceLoader.ReducePlugin(page, templateModel);
            ((LiteHtmlSharp.Container)htmlPanel.Container).Render(html);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(scrollViewer);
            // A release reported at exactly (0,0) is swallowed so it does not reach the HTML
            // panel.
            if (position.X == 0 && position.Y == 0)
                e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Only the top 100 pixels act as a drag handle, because the window has no normal
                // title bar drag.
                if (e.GetPosition(this).Y <= 100)
                    DragMove();
            }
            else
            {
                Point position = e.GetPosition(scrollViewer);
                if (position.X == 0 && position.Y == 0)
                    e.Handled = true;
            }
        }

        public void JoinSymbol(string url)
        {
            System.Diagnostics.Process.Start(url);
        }

        private void OnLinkClicked(string url)
        {
            // Lowered only for the prefix checks; the original URL is passed on so case in paths
            // is kept.
            string link = url.ToLower();
            if (link.StartsWith("page://") && link.EndsWith(".htm"))
            {
                UncheckGroup(url);
                return;
            }

            if (link.StartsWith("command://"))
            {
                ReduceMethod(link.Substring(10));
                return;
            }

            Uri uri = new Uri(url);
            // The page info may map the link to another URI; when it gives none, the original is
            // used.
            Uri resolved = pageInfo.ReduceMethod(uri);
            if (resolved != null)
                uri = resolved;

            QuoteMenu(uri);
        }

        protected virtual void ReduceMethod(string action)
        {
        }

        public bool QuoteMenu(Uri uri)
        {
            // Web and mailto links are handed to the shell, which opens the user's default
            // handler.
            if (uri.Scheme.StartsWith("http"))
            {
                JoinSymbol(uri.AbsoluteUri);
                return true;
            }

            if (uri.Scheme.StartsWith("mailto"))
            {
                JoinSymbol(uri.AbsoluteUri);
                return true;
            }

            if (uri.Scheme.StartsWith("about"))
                return true;

            if (uri.OriginalString.StartsWith("app://"))
            {
                if (uri.OriginalString.Contains("Close"))
                    this.Dispatcher.Invoke(new Action(CloseWindow));
                return true;
            }

            // False tells the caller the scheme was not recognised and nothing was opened.
            return false;
        }

        protected void OrderWindow()
        {
            var operation = this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(ShowToolboxDialog));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Copied to a local so the null check and the call see the same delegate.
            NetworkAttribute handler = BrowserWindowClosed;
            if (handler != null)
                handler(this);
        }

        private void CloseWindow()
        {
            Close();
        }

        private void ShowToolboxDialog()
        {
            bool? result = new ToolboxResolver { Owner = this }.ShowDialog();
        }
    }
}
