/*
 * Hosts a scrollable browser view as an alert panel that can be shown modally. UpdateMemory
 * reveals the viewer and runs a nested dispatcher loop, so the call does not return until Close
 * stops that frame. The IAlertPanel size and screen-point members answer from the ScrollViewer,
 * while refresh and focus requests go to the page object or to the parent panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using IxdaRex.WPF;

using ScreenService;

namespace IxdaRex
{
    public partial class PaneFactory : UserControl, IAlertPanel
    {
        DispatcherFrame frame;
        AlertScriptedPage metaCtrl;
        IAlertPanel parentPanel;
        public PaneFactory(IScreenService screenService, IAlertPanel parent)
        {
            InitializeComponent();
            ParentPanel = parent;
            MetaCtrl = new AlertScriptedPage(screenService, BrowserViewer, this, true);
        }

        public void UpdateMemory()
        {
            // PushFrame keeps pumping UI messages but blocks this call until the frame's Continue
            // becomes false. Close must therefore run from inside that loop, for example from an
            // event handler, for UpdateMemory to return.
            frame = new DispatcherFrame();
            BrowserViewer.Visibility = Visibility.Visible;
            Dispatcher.PushFrame(frame);
        }

        public void Close()
        {
            BrowserViewer.Visibility = Visibility.Hidden;
            if (frame != null)
            {
                // Clearing Continue ends the nested loop started by UpdateMemory. When no frame is
                // active, Close only hides the viewer.
                frame.Continue = false;
                frame = MenuInfo.Value;
            }
        }

        public AlertScriptedPage MetaCtrl
        {
            get { return metaCtrl; }
            private set { metaCtrl = value; }
        }

        public IAlertPanel ParentPanel
        {
            get { return parentPanel; }
            private set { parentPanel = value; }
        }

        public ScrollViewer ControlProxy
        {
            get { return BrowserViewer; }
        }

        /// <summary>
        /// Sizes and screen points come from the ScrollViewer rather than from the user control
        /// itself.
        /// </summary>
        double IAlertPanel.Width => ControlProxy.Width;

        double IAlertPanel.Height => ControlProxy.Height;

        double IAlertPanel.ActualWidth => ControlProxy.ActualWidth;

        double IAlertPanel.ActualHeight => ControlProxy.ActualHeight;

        Point IAlertPanel.PointToScreen(Point point) => ControlProxy.PointToScreen(point);

        /// <summary>
        /// Overlay requests are accepted and ignored.
        /// </summary>
        public void SetOverlay(object setOverlayObject)
        {
        }

        public void Refresh()
        {
            MetaCtrl.RefreshPage();
        }

        public void ValidateFocus()
        {
            ParentPanel.ValidateFocus();
        }
    }
}
