/*
 * Hosts a scripted alerts page on the panel's canvas and keeps it aimed at a set of host and
 * session targets. The constructor builds the AlertScriptedPage over the XAML canvas, then hooks
 * the size and keyboard-focus events. SetTargets and the second ShowPage overload both replace
 * MetaCtrl.AlertTargets, but only SetTargets checks whether the set changed before returning to
 * the landing page. SetOverlay shows or hides a modal element over the canvas with storyboards,
 * and the canvas is disabled while that element is shown. ValidateFocus arms a one-shot flag that
 * moves focus onward the next time focus leaves the panel.
 */
namespace IxdaRex.WPF
{
    using ScreenService;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Seldevel.Alerts;
    using Seldevel.Model;

    public partial class AlertsPanel : UserControl, IAlertPanel
    {
        private ConnectionSet _gridType;
        /// <summary>
        /// Set by ValidateFocus and cleared by the focus handler the first time focus leaves the
        /// panel, so it acts once per call.
        /// </summary>
        private bool refocusNext = false;
        /// <summary>
        /// Landing page: IsOnDefaultPage compares against it, and SetTargets goes back to it when
        /// the targets change.
        /// </summary>
        private const string InitialPageName = "SidebarLanding/Alerts.html";

        public AlertsPanel(IScreenService screenService, ConnectionSet gridType)
        {
            this.ScreenService = screenService;
            this._gridType = gridType;
            // Must come before MetaCtrl is built, because the canvas it is given comes from the
            // XAML and is set up here.
            this.InitializeComponent();
            this.MetaCtrl = new AlertScriptedPage(screenService, this.canvas, this, false);
            this.IsKeyboardFocusWithinChanged += AlertsPanel_IsKeyboardFocusWithinChanged;
            this.SizeChanged += AlertsPanel_SizeChanged;
        }

        private IScreenService ScreenService { get; set; }

        /// <summary>
        /// Yields an empty string when MetaCtrl or its current page name is null.
        /// </summary>
        public string CurPageName => this.MetaCtrl?.CurrentPageName ?? "";

        public AlertScriptedPage MetaCtrl { get; private set; }

        public IAlertPanel ParentPanel { get; private set; }

        private void AlertsPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Caps the popup at the panel's height: a document 300 high in a 500 panel gives 300,
            // and a document 800 high gives 500.
            if (this.MetaCtrl.PopupWindow != null)
            {
                PaneFactory popup = this.MetaCtrl.PopupWindow;
                int height = popup.MetaCtrl.ScriptedPage.LiteHtmlContainer.Document.Height();
                if (height < this.ActualHeight)
                {
                    popup.Height = height;
                }
                else
                {
                    popup.Height = this.ActualHeight;
                }
            }
        }

        /// <summary>
        /// Returns true if this panel is currently on its "done" or default page, at the root and not deeper within the heirarchy.
        /// </summary>
        public bool IsOnDefaultPage()
        {
            return this.MetaCtrl.CurrentPageName == InitialPageName;
        }

        public void ShowPage(string pageName = InitialPageName) => MetaCtrl.GetPage(pageName, null);

        public void SetTargets(System.Collections.Generic.IEnumerable<ProjectSet> allRows, System.Collections.Generic.IEnumerable<ProjectSet> selectedRows)
        {
            if (this.MetaCtrl.AlertTargets == null)
            {
                this.MetaCtrl.AlertTargets = new System.Collections.Generic.List<AlertTarget>();
            }

            // Copies only the ID pairs of the current targets before AlertTargets is replaced, so
            // TargetsChanging can compare against the previous set.
            var oldTargets = this.MetaCtrl.AlertTargets.Select(t => new AlertTarget { HostID = t.HostID, SessionID = t.SessionID }).ToList();
            // A non-empty selection wins; failing that, a pathHandle grid targets the last row of
            // allRows; otherwise the list is empty. Two selected rows give two targets, whatever
            // allRows holds.
            if ((null != selectedRows) && (selectedRows.Any()))
            {
                this.MetaCtrl.AlertTargets = selectedRows.Select(r => new AlertTarget { HostID = r.Host.HostID, SessionID = r.Collector.SessionID }).ToList();
            }
            else if (this._gridType == ConnectionSet.pathHandle)
            {
                ProjectSet target = allRows != null ? allRows.LastOrDefault() : null;
                if (target != null)
                {
                    this.MetaCtrl.AlertTargets = new System.Collections.Generic.List<AlertTarget>()
                    {
                        new AlertTarget
                        {
                            HostID = target.Host.HostID,
                            SessionID = target.Collector.SessionID
                        }
                    };
                }
                else
                {
                    this.MetaCtrl.AlertTargets = new System.Collections.Generic.List<AlertTarget>();
                }
            }
            else
            {
                this.MetaCtrl.AlertTargets = new System.Collections.Generic.List<AlertTarget>();
            }

            // Navigates only once a page is loaded and only when the targets really differ, so
            // reapplying the same selection keeps the user on their current page.
            if (MetaCtrl.CurrentPageName != null
                && TargetsChanging(oldTargets))
            {
                MetaCtrl.GetPage(InitialPageName, null);
            }
        }

        /// <summary>
        /// Compares HostID and SessionID pairs without regard to order: a count mismatch is a
        /// change, and otherwise every old pair must appear in the new list. Old [A,B] against new
        /// [B,A] gives false, and old [A] against new [C] gives true.
        /// </summary>
        private bool TargetsChanging(System.Collections.Generic.List<AlertTarget> oldTargets)
        {
            var newTargets = MetaCtrl.AlertTargets;
            if (newTargets.Count() != oldTargets.Count)
                return true;
            foreach (var t in oldTargets)
            {
                if (!newTargets.Any((u) => u.HostID == t.HostID && u.SessionID == t.SessionID))
                {
                    return true;
                }
            }
            return false;
        }

        public void ShowPage(string sessionID, IHost host, string pageName = InitialPageName)
        {
            // Stays empty unless both sessionID and host are given. Unlike SetTargets, this
            // overload always navigates to pageName, even when the targets did not change.
            AlertTarget[] targets = new AlertTarget[0];
            if (sessionID != null && host != null)
            {
                targets = new AlertTarget[] { new AlertTarget() { SessionID = sessionID, HostID = host.HostID } };
            }
            MetaCtrl.AlertTargets = targets;
            ShowPage(pageName);
        }

        public void Cancel()
        {
            this.Close();
        }

        public void Close()
        {
        }

        public void SetOverlay(object overlayObject)
        {
            // Null means hide. The canvas is re-enabled at once, but the overlay element is only
            // removed in Storyboard_Completed, after the hide animation ends.
            if (overlayObject == null)
            {
                Storyboard showModalParentDone = (Storyboard)this.Resources["showModalParentDoneStoryboard"];
                Storyboard hideModalParentWithoutContent = (Storyboard)this.Resources["hideModalParentWithoutContentStoryboard"];
                hideModalParentWithoutContent.Completed += Storyboard_Completed;
                hideModalParentWithoutContent.Begin(this.modalParent);
                showModalParentDone.Begin(this.overlay);
                this.canvas.IsEnabled = true;
            }
            else
            {
                Storyboard hideModalParentWithoutContent = (Storyboard)this.Resources["hideModalParentWithoutContentStoryboard"];
                Storyboard showModalParentDone = (Storyboard)this.Resources["showModalParentDoneStoryboard"];
                // Stops any hide still running and unhooks its completion handler, so that a late
                // Storyboard_Completed cannot clear the overlay being added below.
                hideModalParentWithoutContent.Stop();
                showModalParentDone.Stop();
                hideModalParentWithoutContent.Completed -= Storyboard_Completed;

                Storyboard hideModalParentWithPromptSelection = (Storyboard)this.Resources["hideModalParentWithPromptSelectionStoryboard"];
                ((Storyboard)this.Resources["showModalParentWithPromptSelectionStoryboard"]).Begin(this.modalParent);
                hideModalParentWithPromptSelection.Begin(this.overlay);
                this.overlay.Visibility = Visibility.Visible;
                // The modal parent holds a single overlay, and any previous one is replaced. The
                // argument must be a FrameworkElement, or the casts throw.
                this.modalParent.Children.Clear();
                this.modalParent.Children.Add((UIElement)overlayObject);
                ((FrameworkElement)overlayObject).Visibility = Visibility.Visible;
                this.modalParent.Visibility = Visibility.Visible;
                this.canvas.IsEnabled = false;
            }
        }

        /// <summary>
        /// Clears and hides the modal parent after the hide animation. It unsubscribes itself
        /// because the storyboard is a shared resource, and a subscription left in place would fire
        /// again on later hides.
        /// </summary>
        void Storyboard_Completed(object sender, EventArgs e)
        {
            this.overlay.Visibility = Visibility.Hidden;
            this.modalParent.Children.Clear();
            this.modalParent.Visibility = Visibility.Hidden;
            this.canvas.IsEnabled = true;
            ((Storyboard)this.Resources["hideModalParentWithoutContentStoryboard"]).Completed -= Storyboard_Completed;
        }

        public void Refresh()
        {
            MetaCtrl.RefreshPage();
        }

        public void ValidateFocus()
        {
            this.refocusNext = true;
        }

        /// <summary>
        /// Acts only when focus leaves the panel and the flag is armed, then moves focus to the
        /// next element in tab order.
        /// </summary>
        private void AlertsPanel_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                if (this.refocusNext == true)
                {
                    this.refocusNext = false;
                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        #region IAlertPanel Members
        /// <summary>
        /// These explicit interface members pass WPF's own size and coordinate values through to
        /// IAlertPanel callers.
        /// </summary>
        double IAlertPanel.ActualWidth => this.ActualWidth;

        double IAlertPanel.ActualHeight => this.ActualHeight;
        #endregion IAlertPanel Members

        System.Windows.Point IAlertPanel.PointToScreen(Point point)
        {
            return this.PointToScreen(point);
        }
    }
}
