/*
 * Hosts a NavigationTree and keeps its Items list ordered to follow the nav item meta controls.
 * Frame navigation is reported to WPFTree. CreateWPFControl must run first, because it creates
 * _navTree, which the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class NavMetaControl : WPFMetaControl
    {
        public NavigationTree _navTree;

        public NavMetaControl()
        { }

        /// <summary>
        /// Items already present are skipped. A direct child goes in at its index in Children. A
        /// nested item goes in at its index under its parent plus the tree index of the first
        /// sibling found. Being the second child, with the first sibling at 3, gives 4. With no
        /// sibling in the tree, it is appended. Insert needs index to be no greater than
        /// Items.Count.
        /// </summary>
        public void AddNavItem(NavItemMetaControl meta)
        {
            if (!_navTree.Items.Contains(meta)) {
                int index = Children.IndexOf(meta);
                if (index < 0) {
                    index = meta.Parent.Children.IndexOf(meta);

                    bool added = false;
                    for (int i = 0; i < _navTree.Items.Count; i++) {
                        var item = _navTree.Items[i];
                        if (meta.Parent.Children.Contains(item)) {
                            index += i;
                            _navTree.Items.Insert(index, meta);
                            added = true;
                            break;
                        }
                    }

                    if (!added) {
                        _navTree.Items.Add(meta);
                    }
                } else {
                    _navTree.Items.Insert(index, meta);
                }
            }
        }

        public void RemoveNavItem(NavItemMetaControl meta)
        {
            _navTree.Items.Remove(meta);
        }

        public override FrameworkElement CreateWPFControl()
        {
            _navTree = new NavigationTree();
            _navTree.frame.Navigated += OnNavigationChanged;
            GetPanel().Children.Add(_navTree);
            return _navTree;
        }

        private void OnNavigationChanged(object sender, System.Windows.Navigation.NavigationEventArgs args)
        {
            // Runs on every frame navigation, including those from ForceNav, and passes the tree's
            // current selection.
            WPFTree.OnNavigationChanged(_navTree.tree.SelectedItem);
        }

        public void ForceNav(Page page)
        {
            _navTree.frame.Navigate(page);
        }
    }
}
