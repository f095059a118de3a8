/*
 * Code-behind for a WPF control. It shows a dismissable message popup anchored to
 * `blu.partEditBox`. It hides `bmi` depending on the license mode and the number of items in
 * `bmj`. It turns text typed into `bmf` into either an interaction mode or a focus period on a
 * `PathContext`. It moves the children that follow `bmd` inside `bls` into `bmd` when `blu`
 * becomes narrower than `OverflowWidth`, and moves them back once there is room. It also deletes
 * sentinel items after the user confirms, and enables `bmj` and `bme` when the server reports
 * Magneto as enabled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxdaRex.WPF;
using Seldevel.Controller;
using Seldevel.Model;
using Application = System.Windows.Application;
using System.Collections.Specialized;
using Seldevel.Licensing;
using Seldevel.Utils;
using Newtonsoft.Json;
using LocalizationResources;

namespace IxdaRex
{
    public partial class Outline
    {

        /// <summary>
        /// True while the elements that follow `bmd` in `bls` live inside `bmd`; `UpdateOverflow`
        /// uses it to choose which direction to move them.
        /// </summary>
        private bool isOverflowed;
        /// <summary>
        /// Width threshold compared with `blu.ActualWidth`; as a plain field, a new value takes
        /// effect only on the next `UpdateOverflow` call.
        /// </summary>
        public double OverflowWidth;
        /// <summary>
        /// The popup currently shown by `ClearOutline`, or null once `ClearTemplate` has closed it.
        /// </summary>
        private Popup messagePopup;

        /// <summary>
        /// Values above 90 switch to minutes, which may be fractional: 120 gives 2 minutes, 100
        /// gives about 1.67 minutes, and 60 stays as 60 seconds. The plural suffix is left off only
        /// when the value is exactly 1.
        /// </summary>
        private string FormatDuration(float seconds)
        {
            var result = "";
            if (seconds > 90)
            {
                var minutes = seconds / 60;
                var plural = minutes != 1 ? LocalizationResources.Strings.Plural : "";
                result = string.Format(LocalizationResources.Strings.XMinutes, minutes, plural);
            }
            else
            {
                var plural = seconds != 1 ? LocalizationResources.Strings.Plural : "";
                result = string.Format(LocalizationResources.Strings.XSeconds, seconds, plural);
            }
            return result;
        }

        #region Constructor
        public Outline()
        {
            // `bmj.Items` is cast to `INotifyCollectionChanged` so that `bmi` visibility is
            // recomputed whenever items are added or removed.
            InitializeComponent();
            ((INotifyCollectionChanged)bmj.Items).CollectionChanged += Configs_CollectionChanged;
        }

        private void OnSizeChanged(object s, SizeChangedEventArgs e)
        {
            UpdateOverflow();
        }

        private void Configs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateConfigVisibility();
        }

        private void UpdateConfigVisibility()
        {
            // Collapsed in Free mode, or when fewer than two items exist; for example, a single
            // item collapses `bmi` even under a paid license.
            bmi.Visibility = MainWindow.Instance.License.EffectiveMode == LicenseStatusMode.Free || bmj.Items.Count < 2
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        public void LoadPackage(string target)
        {
            // `BeginInvoke` queues the work on the control's dispatcher, so callers on any thread
            // return before the popup appears.
            Dispatcher.BeginInvoke((Action) delegate
            {
                blu.partEditBox.IsDropDownOpen = false;
                ClearOutline(
                    string.Format("{0} {1}", target, LocalizationResources.Strings.InvalidTraceTargetTip),
                    LocalizationResources.Strings.InvalidTraceTarget);
            });
        }

        public void ClearOutline(string message, string title)
        {
            // Any previous popup is closed first, so at most one message popup is open at a time.
            ClearTemplate();
            var settings = new FormSettings(message, title);
            // `StaysOpen = false` lets a click outside close it, and `IsOpen = true` shows it at
            // once below the edit box.
            messagePopup = new Popup()
            {
                AllowsTransparency = true,
                StaysOpen = false,
                IsOpen = true,
                PlacementTarget = blu.partEditBox,
                Child = settings,
            };
            // Clicking the message or pressing a key in `blu` also dismisses it.
            settings.MouseDown += (s, e) => ClearTemplate();
            blu.KeyDown += (object sender, KeyEventArgs e) => ClearTemplate();
        }

        public void ClearTemplate()
        {
            // With no popup open this does nothing, so repeated calls are harmless.
            if (messagePopup != null)
            {
                messagePopup.IsOpen = false;
                messagePopup = null;
            }
        }
        #endregion

        #region ChangingModes

        public void IncreaseActivity(PathContext context)
        {
            // The two named modes are shown by name; every other mode shows the focus period as
            // text.
            if (context.InteractionMode == PathContext.AssemblyList.keywordsList ||
                context.InteractionMode == PathContext.AssemblyList.pathHandle)
            {
                bmf.Text = PathContext.ReduceMethod(context.InteractionMode);
            }
            else
            {
                bmf.Text = TimeSpanParser.TimeSpanToDisplay(context.FocusPeriod);
            }
        }

        public void UnregisterView(PathContext context)
        {
            // The callback hands the text and flag to `ApplyFocusText` and returns the display
            // string it produces.
            AddinEventArgs.CreateEvents(bmf, (text, useCurrent) =>
            {
                return ApplyFocusText(context, text, useCurrent);
            });
        }

        private string ApplyFocusText(PathContext context, string text, bool useCurrent = false)
        {
            // The text is tried as a mode name first; a match on `pathHandle` or `keywordsList`
            // sets that mode and skips period parsing.
            var mode = PathContext.UncheckGroup(text);
            if (mode == PathContext.AssemblyList.pathHandle ||
                mode == PathContext.AssemblyList.keywordsList)
            {
                context.InteractionMode = (PathContext.AssemblyList) mode;
                return PathContext.ReduceMethod(mode.Value);
            }

            var period = TimeSpanParser.TimeSpanFromString(text);

            // A zero result, or `useCurrent`, keeps the existing period. For example, parsed text
            // of zero with a period of 10 minutes leaves it at 10 minutes.
            if (period.Equals(TimeSpan.Zero) || useCurrent)
            {
                period = context.FocusPeriod;
            }

            context.FocusPeriod = period;

            // Any mode other than `versionLength` or `userData` is replaced by `userData`, because
            // a period was applied.
            if (context.InteractionMode != PathContext.AssemblyList.versionLength &&
                context.InteractionMode != PathContext.AssemblyList.userData)
            {
                context.InteractionMode = PathContext.AssemblyList.userData;
            }

            return TimeSpanParser.TimeSpanToDisplay(period);
        }

        public void HidePage()
        {
            UpdateOverflow();
        }

        #endregion

        #region InternalMethods
        
        /// <summary>
        /// The two branches give hysteresis. With `OverflowWidth` at 500, a `blu` width of 480
        /// collapses the elements. If `bmd` then measures 100, `blu` must reach 600 before they are
        /// restored, which stops flipping back and forth near the threshold.
        /// </summary>
        private void UpdateOverflow()
        {
            if (!isOverflowed)
            {
                if (blu.ActualWidth < OverflowWidth)
                {
                    isOverflowed = true;
                    // `SkipWhile` stops at `bmd` and `Skip(1)` drops `bmd` itself. `ToArray`
                    // snapshots the elements before `Children` is modified; if `bmd` is not in
                    // `bls`, nothing is moved.
                    var movedElements = bls.Children
                        .OfType<UIElement>()
                        .SkipWhile(IsNotOverflowPanel)
                        .Skip(1)
                        .ToArray();

                    for (var index = 0; index < movedElements.Length; index++)
                    {
                        bls.Children.Remove(movedElements[index]);
                        var added = bmd.Children.Add(movedElements[index]); // Order matters, we want to maintain the same order visually
                        // Moved elements take columns 0, 1, 2… inside `bmd`, in their original
                        // order.
                        Grid.SetColumn(movedElements[index], index);
                    }
                    // Returns so the restore check cannot undo the move in the same call.
                    return;
                }
            }

            if (isOverflowed && blu.ActualWidth - bmd.ActualWidth >= OverflowWidth)
            {
                isOverflowed = false;
                var movedElements = bmd.Children.OfType<UIElement>().ToArray();
                // Restored elements start in the column right after `blt`.
                var firstColumn = Grid.GetColumn(blt) + 1;
                for (var index = 0; index < movedElements.Length; index++)
                {
                    bmd.Children.Remove(movedElements[index]);
                    var added = bls.Children.Add(movedElements[index]); // Order matters, we want to maintain the same order visually
                    Grid.SetColumn(movedElements[index], firstColumn + index);
                }
            }
        }

        private ComboBoxItem CreateDurationItem(float seconds)
        {
            return new ComboBoxItem() { Content = FormatDuration(seconds) };
        }

        private bool IsNotOverflowPanel(UIElement element)
        {
            return element != bmd;
        }

        #endregion

        #region Sentinel
        /// <summary>
        /// Exceptions from this async void handler are caught and passed to
        /// `MainWindow.ExceptionHandler`.
        /// </summary>
        private async void SentinelComboBoxItem_Remove(object sender, RoutedEventArgs e)
        {
            try
            {
                var dataContext = sender as FrameworkElement;
                // Senders whose `DataContext` is not a `ComboBoxSentinelItem` are ignored.
                var sentinel = (dataContext?.DataContext) as ComboBoxSentinelItem;
                if (sentinel != null)
                {
                    // Session counts are fetched before asking, so the confirmation can show them.
                    var sentinelInfo =
                        await MainWindow.Instance.PingServer.GetSentinelInfo(sentinel.SentinelInfo.ID);
                    if (MessageBox.Show(
                            string.Format("{0}\r\n\r\n" + Strings.SentinelAssociatedSessionCount +
                                          " : {1}\r\n" + Strings.SentinelTotalSessionCount + " : {2}", sentinel?.SentinelInfo.Name,
                                sentinelInfo.AssociatedSessions, sentinelInfo.AllSessions), Strings.Confirmation,
                            MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // The server deletion comes first. Only after it succeeds is the item
                        // removed locally and `bmh` reset to its first entry.
                        await MainWindow.Instance.PingServer.DeleteSentinel(sentinel?.SentinelInfo.UniqueID);
                        MainWindow.Instance.bsr.Remove(sentinel);
                        bmh.SelectedItem = bmh.Items[0];
                    }
                }
            }
            catch (Exception ex)
            {
                MainWindow.ExceptionHandler.TestDirectory(ex);
            }
        }
        #endregion

        #region Magneto
        private async void TargetEditBox_OnMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Each mouse enter queries the server again.
                if (await MainWindow.Instance.PingServer.IsMagnetoEnabledAsync())
                {
                    var connectionInfo = await MainWindow.Instance.PingServer.GetMagnetoConnectionInfo();
                    // A connection state of `pathHandle` or `keywordsList` resets `bmh` to its
                    // first item. `bmj` and `bme` are enabled whatever the state.
                    if (connectionInfo.ConnectionState == PathScope.pathHandle ||
                        connectionInfo.ConnectionState == PathScope.keywordsList)
                        bmh.SelectedIndex = 0;

                    bmj.IsEnabled = true;
                    bme.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                MainWindow.ExceptionHandler.TestDirectory(ex);
            }
        }
        #endregion
    }
}
