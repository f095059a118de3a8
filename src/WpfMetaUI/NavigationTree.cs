/*
 * Pairs a TreeView of nav items with a navigation frame. Selecting an item navigates the frame to
 * that item's Page. A right click focuses the item and asks its tree to open the control menu.
 * MoveSelectedItem shifts the selection within the span from the first to the last repeatable
 * item.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfMetaUI
{
    /// <summary>
    /// Interaction logic for NavigationTree.xaml
    /// </summary>
    public partial class NavigationTree : UserControl
    {
        #region constructor

        public NavigationTree()
        {
            InitializeComponent();
            // NaN lets the control size to its content.
            Width = double.NaN;
            Height = double.NaN;
            // The tree is bound to Items, so Insert, Remove and Move show up in it directly.
            tree.ItemsSource = Items;
            tree.Width = 150;
        }

        #endregion

        #region fields

        public ObservableCollection<NavItemMetaControl> Items = new ObservableCollection<NavItemMetaControl>();

        #endregion

        #region private and protected functions

        #region events

        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selection that is not a nav item does not navigate.
            var item = tree.SelectedItem as NavItemMetaControl;
            if (item != null) {
                frame.Navigate(item.Page);
            }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
        }

        private void OnItemRightClick(object sender, MouseButtonEventArgs e)
        {
            // The click may land on an inner visual, so the search walks up to the owning
            // TreeViewItem. Focusing a TreeViewItem selects it, which also navigates the frame.
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (treeViewItem != null) {
                treeViewItem.Focus();
                var navControl = treeViewItem.DataContext as NavItemMetaControl;
                navControl.Tree.FireOpenControlMenu(navControl);
                // Marking the event handled stops further routing.
                e.Handled = true;
            }
        }
        static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem)) {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as TreeViewItem;
        }

        #endregion

        /// <summary>
        /// low is the first CanRepeat index and high is the last; both are -1 when none exist. With
        /// repeatable items at 2 and 5, the bounds are 2 and 5, and non-repeatable items between
        /// them still fall inside.
        /// </summary>
        private void GetRepeatableBounds(out int low, out int high)
        {
            low = -1;
            high = -1;
            for (int i = 0; i < Items.Count; i++) {
                if (Items[i].CanRepeat) {
                    if (low == -1) {
                        low = i;
                    }

                    if (i > high) {
                        high = i;
                    }
                }
            }
        }

        private void MoveSelectedItem(int direction)
        {
            int low = -1;
            int high = -1;
            GetRepeatableBounds(out low, out high);
            if (low < 0 || high < 0) {
                return;
            }

            var item = (tree.SelectedItem as NavItemMetaControl);
            int index = Items.IndexOf(item);
            int newIndex = index + direction;
            // Does nothing with no selection or when the target lies outside the bounds. With the
            // item at 3, direction -1 and low 2, it moves to 2.
            if (index < 0 || newIndex < low || newIndex > high) {
                return;
            }

            Items.Move(index, newIndex);
            // The meta control is told the same direction after the list moves.
            item.Move(direction);
        }

        #endregion
    }
}
