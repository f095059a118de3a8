using IxdaRex.Shared;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for TargetEditBox.xaml
    /// </summary>
    public partial class ConfigDesigner : UserControl
    {
        /// <summary>
        /// Backing delegate for InputSelected; it is invoked directly, so Enter or a history pick
        /// with no subscriber throws.
        /// </summary>
        Action<String> ipResolved;
        public event Action<String> InputSelected
        {
            add { ipResolved += value; }
            remove { ipResolved -= value;}
        }

        public ConfigDesigner()
        {
            InitializeComponent();
            targetHistoryList.box.ItemsSource = WPF.MainWindow.Instance.TargetHistoryItemList;
            targetHistoryList.TargetHistoryItemRemoveRequest += i => WPF.MainWindow.Instance.TargetHistoryItemList.RemoveChecked(i);
            targetHistoryList.TargetHistoryItemSelectRequest += SelectHistoryItem;
            // Enter anywhere inside the control raises the text as typed, without touching the
            // stored history.
            KeyDown+= (s,e)=>
            {
             if (e.Key == Key.Return)
             {
             ipResolved(targetTextBox.Text);
             }
            };
            // Typing narrows the drop-down list to entries matching the current text.
            targetTextBox.TextChanged += (s,e)=> targetHistoryList.FilterText = targetTextBox.Text;
            SizeChanged += TargetEditBox_SizeChanged;
            // Start in the editable look; callers switch to the offline look by passing false.
            LoadConnection(true);
            // Size once at construction, since SizeChanged has not fired yet and ActualWidth may
            // still be 0.
            TargetEditBox_SizeChanged(null, null);
        }

        private void TargetEditBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 22 pixels for the drop-down button and never goes below 5, e.g. ActualWidth
            // 100 gives 78, ActualWidth 0 gives 5.
            double newWidth = Math.Max(5, ActualWidth - 22);
            targetTextBox.Width = newWidth;
            offlineTargetBlock.Width = newWidth;
        }

        public void LoadConnection(bool conn)
        {
            targetTextBox.IsEnabled = conn;
            partTextBox.IsEnabled = conn;
            // Close any open drop-down on both switches so it is not left showing in the offline
            // look.
            partTextBox.IsDropDownOpen = false;
            if (conn)
            {
                partTextBox.DropDownButtonVisibility = Visibility.Visible;
                targetTextBox.Visibility = Visibility.Visible;
                offlineTargetBlock.Visibility = Visibility.Collapsed;
                partTextBox.BorderThickness = new Thickness(1);
            }
            else
            {
                partTextBox.DropDownButtonVisibility = Visibility.Collapsed;
                targetTextBox.Visibility = Visibility.Collapsed;
                offlineTargetBlock.Visibility = Visibility.Visible;
                partTextBox.BorderThickness = new Thickness(0.2);
            }
        }

        public bool AutoShowDropDown { get; set; } = true;

        /// <summary>
        /// Focus inside the drop-down list counts as focus here, so moving into the list does not
        /// close it.
        /// </summary>
        public bool ControlOrChildHasFocus { get => targetHistoryList.IsFocused || targetHistoryList.IsKeyboardFocused || targetHistoryList.IsKeyboardFocusWithin; }

        private void PartEditBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Open the list only when the main window has no owned windows and the application is
            // active.
            if (AutoShowDropDown && WPF.MainWindow.Instance?.OwnedWindows.Count == 0 && MainApp.ApplicationIsActivated)
            {
                partTextBox.IsDropDownOpen = true;
            }
        }

        private void PartEditBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (AutoShowDropDown && !ControlOrChildHasFocus)
            {
                partTextBox.IsDropDownOpen = false;
            }
        }

        private void PartEditBox_DropDownClosed(object sender, RoutedEventArgs e)
        {
            // Marking the close handled while focus sits in the list keeps it from bubbling
            // further.
            e.Handled = ControlOrChildHasFocus;
        }
        
        void SelectHistoryItem(DatabaseSite item)
        {
            targetTextBox.Text = item.Name;
            ipResolved(targetTextBox.Text);
        }
    }
}
