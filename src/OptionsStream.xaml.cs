/*
 * Shows a list of AssistantCollection entries and passes the user's remove and select requests up
 * through two events, leaving the list contents to the owner. Requests come from the item
 * controls' Remove and Click events, from the Delete and Return keys and from a context-menu
 * delete of every selected entry. The control also filters the list by name, toggles sorting by
 * last access, and shows or hides a limitation warning from the current license and from later
 * PcitureLayout notifications.
 */
using System.ComponentModel;

namespace IxdaRex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using IxdaRex.WPF;
    using System.Linq;

    /// <summary>
    /// Interaction logic for OptionsStream.xaml
    /// </summary>
    public partial class OptionsStream : UserControl
    {
        /// <summary>
        /// The handler must remove the entry itself; this control only names which entry to remove.
        /// </summary>
        public event Action<AssistantCollection> TargetHistoryItemRemoveRequest;
        public event Action<AssistantCollection> TargetHistoryItemSelectRequest;

        public OptionsStream()
        {
            InitializeComponent();

            // Delete and Return act only while an item is selected; each acts on the single
            // SelectedItem.
            this.box.InputBindings.Add(new KeyBinding(new DelegatedCommand { CanExecuteDelegate = UpdateMemory, ExecuteDelegate = RemoveSelectedItem }, new KeyGesture(Key.Delete)));
            this.box.InputBindings.Add(new KeyBinding(new DelegatedCommand { CanExecuteDelegate = ClearOutline, ExecuteDelegate = SelectSelectedItem }, new KeyGesture(Key.Return)));

            // Later license notifications update the warning through OnLicenseChanged.
            ToolboxList.Register<PcitureLayout>(this, this.OnLicenseChanged);

            // The warning is set from the current license at once, if one exists, so it does not
            // have to wait for the first notification.
            if (MainWindow.Instance.License != null)
            {
                this.UpdateLimitationWarning(MainWindow.Instance.License);
            }
        }

        /// <summary>
        /// An empty or null value removes the filter; otherwise only entries whose Name contains
        /// the text are shown, using string.Contains, which compares case-sensitively.
        /// </summary>
        public string FilterText
        {
            get
            {
                return this.filterText;
            }

            set
            {
                this.filterText = value;

                if (string.IsNullOrEmpty(this.filterText))
                {
                    this.box.Items.Filter = null;
                }
                else
                {
                    this.box.Items.Filter = e => ((AssistantCollection)e).Name.Contains(this.filterText);
                }
            }
        }

        private void UpdateLimitationWarning(Seldevel.Licensing.ILicense license)
        {
            // Only the Free mode hides the warning; every other mode shows it.
            switch (license.EffectiveMode)
            {
                case Seldevel.Licensing.LicenseStatusMode.Free:
                    this.limitationWarningBorder.Visibility = Visibility.Collapsed;
                    break;
                default:
                    this.limitationWarningBorder.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void DeletableListItem_Remove(object sender, RoutedEventArgs e)
        {
            // The cast requires the handler to be attached on a ToolboxCollection whose SourceItem
            // holds the list entry.
            AssistantCollection target = (AssistantCollection)((ToolboxCollection)sender).SourceItem;
            this.TargetHistoryItemRemoveRequest(target);
        }

        private void DeletableListItem_Click(object sender, RoutedEventArgs e)
        {
            AssistantCollection target = (AssistantCollection)((ToolboxCollection)sender).SourceItem;
            this.TargetHistoryItemSelectRequest(target);
        }

        private void DeleteFromTargetHistory_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied first, so handlers that remove entries do not change the
            // collection while it is being enumerated.
            var selectedItems = new System.Collections.Generic.List<AssistantCollection>();
            foreach (var i in this.box.SelectedItems)
            {
                selectedItems.Add((AssistantCollection)i);
            }
            foreach (var item in selectedItems)
            {
                this.TargetHistoryItemRemoveRequest(item);
            }
        }

        private void TargetHistoryRightClickSelect(object sender, MouseButtonEventArgs e)
        {
            // Right-click selection in the short term just adds to the selection, this is at best an odd user experience,
            // at worst annoying and undermines the value of using a right-click menu.
            // So we disable that behavior.
            // If a user wants to select multiple items, they can use multi-select, via Shift or Cntrl+click.
            // Having a properly selected multi-select also addresses this issue.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0 ||
                (Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                e.Handled = true;
            }
        }

        private void SortHistoryList_Click(object sender, RoutedEventArgs e)
        {
            // Every click clears the sort, so unchecking the item returns the list to unsorted
            // order.
            this.box.Items.SortDescriptions.Clear();
            ((System.Windows.Controls.MenuItem)sender).IsChecked = !((System.Windows.Controls.MenuItem)sender).IsChecked;
            if (((System.Windows.Controls.MenuItem)sender).IsChecked)
            {
                this.box.Items.SortDescriptions.Add(new SortDescription("LastAccessed", ListSortDirection.Ascending));
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Setting the filter text to empty removes any filter each time visibility changes.
            this.FilterText = "";
        }

        private void SessionBrowserButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.ShowSessionBrowser();
        }

        /// <summary>
        /// Delete acts only while an item is selected.
        /// </summary>
        private bool UpdateMemory()
        {
            return this.box.SelectedItem != null;
        }

        /// <summary>
        /// Return acts only while an item is selected.
        /// </summary>
        private bool ClearOutline()
        {
            return this.box.SelectedItem != null;
        }

        private void RemoveSelectedItem()
        {
            // With several entries selected, the Delete key removes only SelectedItem, while the
            // context-menu delete removes them all.
            this.TargetHistoryItemRemoveRequest((AssistantCollection)this.box.SelectedItem);
        }

        private void SelectSelectedItem()
        {
            this.TargetHistoryItemSelectRequest((AssistantCollection)this.box.SelectedItem);
        }

        private void OnLicenseChanged(PcitureLayout licenseInfo)
        {
            this.UpdateLimitationWarning(licenseInfo.License);
        }

        private string filterText;
    }
}
