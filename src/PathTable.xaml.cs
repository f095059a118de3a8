/*
 * Main window that lives in the system tray behind a tray icon. Clicking the icon opens a
 * SymbolHelper window docked to the bottom-right of the work area, created on the first click and
 * reused after. The Exit menu item closes that window, hides the icon and shuts the application
 * down.
 */
using System;
using System.Windows;

namespace IxdaRex
{
    using System.Windows.Forms;

    using IxdaRex.WPF.ProcessWindow;

    /// <summary>
    /// Interaction logic for PathTable.xaml
    /// </summary>
    public partial class PathTable : Window
    {
        private NotifyIcon _notifyIcon;

        private SymbolHelper _dockWindow;

        public PathTable()
        {
            this.InitializeComponent();

            _notifyIcon = new NotifyIcon();

            var iconStream = System.Windows.Application.GetResourceStream(new Uri(@"WPF/Pages/Images/natalie.ico", UriKind.Relative)).Stream;

            _notifyIcon.Icon = new System.Drawing.Icon(iconStream);

            _notifyIcon.Visible = true;

            // Resolves to the Windows Forms ContextMenu, because the using directive inside the
            // namespace is searched before the file-level ones.
            var contextMenu = new ContextMenu();
            var closeMenuItem = new System.Windows.Forms.MenuItem("Exit");
            closeMenuItem.Click += new System.EventHandler(this.OnCloseClick);
            contextMenu.MenuItems.AddRange(new[] { closeMenuItem });
            _notifyIcon.ContextMenu = contextMenu;

            _notifyIcon.Click += (sender, args) =>
            {
                if (_dockWindow == null)
                {
                    Rect workingArea = SystemParameters.WorkArea;

                    _dockWindow = new SymbolHelper();
                    // Aligns the window's right and bottom edges with the work area, which
                    // excludes the taskbar.
                    _dockWindow.Left = workingArea.Right - _dockWindow.Width;
                    _dockWindow.Top = workingArea.Bottom - _dockWindow.Height;
                    _dockWindow.Show();
                }
                else
                {
                    // Later clicks only make the existing window visible again rather than
                    // creating another.
                    _dockWindow.Visibility = Visibility.Visible;
                }
            };
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            if (_dockWindow != null)
            {
                _dockWindow.Close();
            }

            // Hides the tray icon before shutdown so it does not stay in the notification area.
            _notifyIcon.Visible = false;
            this.Close();
            System.Windows.Application.Current.Shutdown();
        }
    }
}
