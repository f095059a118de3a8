/*
 * A control for entering a target: typing filters a history drop-down, and choosing an item or
 * pressing Return raises InputSelected with the text. UncheckGroup switches between an editable
 * text box and a read-only text block. ReferenceList mirrors the saved TargetHistory setting. Its
 * removal and insertion methods edit that list and save it, and insertion then rebuilds the
 * collection on the UI thread.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Editors;

namespace IxdaRex
{
    public partial class  PcitureToken : UserControl
    {
        public PcitureToken()
        {
            InitializeComponent();

            // Every instance binds to the main window's single history list, so all of them show
            // the same entries.
            targetList.box.ItemsSource = IxdaRex.WPF.MainWindow.Instance.TargetHistoryItemList;

            // Removal goes to the shared list, which also deletes the name from the saved
            // settings.
            targetList.TargetHistoryItemRemoveRequest += syncItem => IxdaRex.WPF.MainWindow.Instance.TargetHistoryItemList.UncheckGroup(syncItem);
            targetList.TargetHistoryItemSelectRequest += OnTargetHistoryItemSelected;
            this.KeyDown += PcitureToken_KeyDown;

            targetTextBox.TextChanged += new TextChangedEventHandler((object s, TextChangedEventArgs e) => { targetList.FilterText = targetTextBox.Text; });
            this.SizeChanged += new SizeChangedEventHandler(TargetEditBox_SizeChanged);

            // Starts editable; this also makes sure the drop-down is closed.
            UncheckGroup(true);

            // Called with null arguments to size the text controls once before any SizeChanged
            // arrives; the handler ignores its arguments.
            TargetEditBox_SizeChanged(null, null);
        }

        /// <summary>
        /// Receives the text box contents when a history item is chosen or Return is pressed.
        /// </summary>
        public event Action<string> InputSelected;

        bool autoShowDropDown = true;
        public bool AutoShowDropDown
        {
            get { return autoShowDropDown; }
            set { autoShowDropDown = value; }
        }

        public bool ControlOrChildHasFocus
        {
            // Only targetList is checked; focus in the text box alone counts as false.
            get { return (targetList.IsFocused || targetList.IsKeyboardFocused || targetList.IsKeyboardFocusWithin); }
        }

        void TargetEditBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Subtracts 22 with a floor of 5: a width of 200 gives 178, and a width of 20 gives 5.
            double width = Math.Max(5, this.ActualWidth - 22);

            targetTextBox.Width = width;
            targetTextBlock.Width = width;
        }

        public void UncheckGroup(bool enabled)
        {
            targetTextBox.IsEnabled = enabled;
            partEditBox.IsEnabled = enabled;

            // The drop-down is closed on both paths, so disabling never leaves it open.
            partEditBox.IsDropDownOpen = false;

            if (enabled)
            {
                partEditBox.DropDownButtonVisibility = Visibility.Visible;
                targetTextBox.Visibility = Visibility.Visible;
                targetTextBlock.Visibility = Visibility.Hidden;
                partEditBox.BorderThickness = new Thickness(1.0);
            }
            else
            {
                partEditBox.DropDownButtonVisibility = Visibility.Hidden;
                targetTextBox.Visibility = Visibility.Hidden;
                targetTextBlock.Visibility = Visibility.Visible;
                // The read-only state swaps the normal 1.0 border for a thin 0.2 one and hides the
                // drop-down button.
                partEditBox.BorderThickness = new Thickness(0.2);
            }
        }

        private void PartEditBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // If Instance is null, ?. yields a null count, which is not equal to 0, so nothing
            // opens. It also stays shut while the main window owns any window or the app is
            // inactive.
            if (AutoShowDropDown && IxdaRex.WPF.MainWindow.Instance?.OwnedWindows.Count == 0 && MethodQueue.ApplicationIsActivated)
                partEditBox.IsDropDownOpen = true;
        }

        private void PartEditBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The list stays open while focus is inside targetList, so clicking an entry does not
            // close it first.
            if (AutoShowDropDown && !ControlOrChildHasFocus) partEditBox.IsDropDownOpen = false;
        }

        private void PartEditBox_DropDownClosed(object sender, RoutedEventArgs e)
        {
            // While targetList has focus, the close event is marked handled so it stops routing
            // upward.
            e.Handled = ControlOrChildHasFocus;
        }

        void OnTargetHistoryItemSelected(AssistantCollection item)
        {
            // Setting Text fires TextChanged, which also sets targetList.FilterText to the chosen
            // name.
            targetTextBox.Text = item.Name;

            InputSelected(targetTextBox.Text);
        }

        void PcitureToken_KeyDown(object s, KeyEventArgs e)
        {
            if (e.Key == Key.Return) InputSelected(targetTextBox.Text);
        }
    }

    public class ReferenceList : ObservableCollection<AssistantCollection>
    {
        /// <summary>
        /// At design time, fixed sample names fill the list, so neither the settings nor the main
        /// window is touched.
        /// </summary>
        public ReferenceList()
        {
            if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
            {
                Add(new AssistantCollection { Name = "www.ixdarex.com" });
                Add(new AssistantCollection { Name = "www.akamai.com" });
                Add(new AssistantCollection { Name = "www.twitter.com" });
            }
            else ReduceMethod();
        }

        public void ReduceMethod()
        {
            // A collection bound to WPF must change on the UI thread; Invoke re-runs this method
            // there and blocks until it finishes.
            if (!IxdaRex.WPF.MainWindow.Instance.Dispatcher.CheckAccess()) { IxdaRex.WPF.MainWindow.Instance.Dispatcher.Invoke(ReduceMethod); return; }

            // Clearing and refilling makes the order match TargetHistory exactly.
            Clear();
            foreach (string item in MethodQueue.EphemeralSettings.TargetHistory)
                Add(new AssistantCollection { Name = item });
        }

        public void UncheckGroup(AssistantCollection item)
        {
            // Removes by object reference; the settings list holds plain strings, so it is
            // searched by name next.
            Remove(item); // try removing it with the matching WPF item

            var history = MethodQueue.EphemeralSettings.TargetHistory;
            int index = history.FindIndex(entry => entry.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase));
            if (index > -1) // or remove by string
            {
                history.RemoveAt(index);
                MethodQueue.EphemeralSettings.UncheckGroup();
            }
        }

        public void UpdateMemory(string input)
        {
            // The stored text is the parsed DisplayString, not the raw input.
            AddressTuple target = AddressTuple.Parse(input);

            // An existing case-insensitive match is moved instead of being added twice: with [a,
            // b, c] and input b, the list becomes [b, a, c].
            int index = MethodQueue.EphemeralSettings.TargetHistory.FindIndex(entry => entry.Equals(target.DisplayString, StringComparison.InvariantCultureIgnoreCase));
            if (index > -1)
            {
                MethodQueue.EphemeralSettings.TargetHistory.RemoveAt(index);
            }
            MethodQueue.EphemeralSettings.TargetHistory.Insert(0, target.DisplayString);

            // Saves first, then rebuilds this collection from the saved list.
            MethodQueue.EphemeralSettings.UncheckGroup();

            ReduceMethod();
        }
    }
}
