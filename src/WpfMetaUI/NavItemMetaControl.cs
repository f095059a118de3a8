/*
 * Shows a navigation entry as a WPF Page whose scrollable Grid hosts the item's child controls,
 * and raises PropertyChanged for its page name, parent, children and selection. When the Page is
 * created, the item adds itself either to a navigation tree or to a parent item's NavChildren.
 * Child generation runs in two stages. Until the Page has loaded, GenerateBranch builds only
 * nested navigation items. The first Loaded event then builds every child and reports completion
 * to Tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace WpfMetaUI
{
    public class NavItemMetaControl : WPFMetaControl, INotifyPropertyChanged
    {
        public Page Page;
        public Grid _grid;

        /// <summary>
        /// Set only by the first Loaded event. It decides whether GenerateBranch builds all
        /// children or only navigation items.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Assigned only when the nearest navigation parent is a Navigation control. Detach relies
        /// on it when NavParent is null.
        /// </summary>
        public NavMetaControl _navTree;
        public NavItemMetaControl ()
        {

        }

        private string _pageName;

        public string PageName
        {
            get
            {
                return _pageName;
            }
            set
            {
                // An ordinal comparison means an unchanged name raises no notification.
                if (string.Equals (_pageName, value, StringComparison.Ordinal))
                {
					return;
				}

				_pageName = value;
				OnPropertyChanged ("PageName");
			}
        }

        private NavItemMetaControl _navParent;
        public NavItemMetaControl NavParent
        {
			get 
			{
				return _navParent;
			}
			set
			{
				if (_navParent == value)
				{
					return;
				}

				_navParent = value;
				OnPropertyChanged ("NavParent");
			}
        }

        private ObservableCollection<NavItemMetaControl> _navChildren;
        public ObservableCollection<NavItemMetaControl> NavChildren
        {
			get 
			{
				return _navChildren;
			}
			set
			{
				if (_navChildren == value)
				{
					return;
				}

				_navChildren = value;
				OnPropertyChanged ("NavChildren");
			}
        }

        public override void SetAttribute(String name, object value)
        {
            base.SetAttribute(name, value);

            // The IsActive attribute drives selection. The "as bool?" conversion gives null for
            // non-bool values, so those are ignored.
            if (name == "IsActive")
            {
                var boolValue = value as bool?;
                if (boolValue != null)
                    IsSelected = boolValue.Value;
            }
        }

        private bool _isSelected;
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected == value)
				{
					return;
				}

				_isSelected = value;
				OnPropertyChanged ("IsSelected");
			}
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged (string name)
        {
			if (PropertyChanged != null)
			{
				PropertyChanged (this, new PropertyChangedEventArgs (name));
			}
        }

        /// <summary>
        /// Children and the item itself both lay out in the same Grid, which is null until
        /// CreateWPFControl runs.
        /// </summary>
        protected override System.Windows.Controls.Panel GetChildPanel()
        {
            return _grid;
        }

        protected override System.Windows.Controls.Panel GetPanel()
        {
            return _grid;
        }

        public override void Detach()
        {
            // Takes the item out of whichever container RegisterWithParent added it to, before the
            // base detach.
            if (NavParent != null)
                NavParent.NavChildren.Remove(this);
            else
                _navTree.RemoveNavItem(this);

            base.Detach();
        }

        private void RegisterWithParent()
        {
            WPFMetaControl parent = GetNavigationParent();
            if (parent == null)
                return;

            if (parent.Type == MetaUI.ControlType.Navigation)
            {
                _navTree = parent as NavMetaControl;
                _navTree.AddNavItem(this);
            }
            else if (parent.Type == MetaUI.ControlType.NavigationItem)
            {
                NavParent = parent as NavItemMetaControl;
                // GenerateBranch calls this again for an already-built item, so the Contains check
                // stops duplicate entries under an item parent.
                if (!NavParent.NavChildren.Contains(this))
                    NavParent.NavChildren.Add(this);
            }
        }

        /// <summary>
        /// Builds the Page, then a ScrollViewer, then a Grid with a 6-unit margin. NavChildren is
        /// created before registration so nested items can add themselves. A newly built item
        /// becomes selected.
        /// </summary>
        public override FrameworkElement CreateWPFControl()
        {
            PageName = Label;

            Page = new Page ();
            Page.Loaded += OnPageLoaded;

            ScrollViewer scroller = new ScrollViewer();
            scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Page.Content = scroller;

            _grid = new Grid ();
            _grid.Margin = new Thickness (6);
            scroller.Content = _grid;

			NavChildren = new ObservableCollection<NavItemMetaControl> ();
			
            RegisterWithParent ();
            IsSelected = true;
            Element = Page;
            return Page;
        }

        public override void Sync()
        {
			base.Sync ();
			// Keeps PageName in step with a Label changed after creation.
			if (Label != PageName)
			{
				PageName = Label;
			}
        }

        public override void GenerateBranch()
        {
			// The first call builds the Page, which also registers it. Later calls only register
			// with the parent again.
			if (Page == null)
			{
				CreateWPFControl ();
			}
			else
			{
				RegisterWithParent ();
			}

            if (_loaded)
            {
				GenerateChildren (false);

            }
            else
            {
                GenerateChildren (true);
            }
        }



        public override void Focus()
        {
            IsSelected = true;
        }

        private void GenerateChildren(bool navOnly)
        {
            // Two passes are made so that offset-based placement of controls settles correctly.
            for (int pass = 0; pass < 2; ++ pass)
            {
                ResetOffsets ();
                if (Children != null)
                {
                    foreach (WPFMetaControl child in Children)
                    {
                        // In the pre-load stage, every child that is not a navigation item is
                        // skipped.
                        if (navOnly &&
                            child.Type != MetaUI.ControlType.NavigationItem)
                        {
                            continue;
                        }

                        child.GenerateBranch ();
                    }
                }
            }

            // Completion is reported only after a full build, not after a navigation-only one.
            if (!navOnly)
            {
				Tree.OnLoadComplete (this);
            }
		}

		private void OnPageLoaded (object sender, RoutedEventArgs e)
		{
			// Loaded can be raised more than once. Children are built fully only the first time,
			// but completion is reported on every load.
			if (!_loaded)
			{
				_loaded = true;
				GenerateChildren (false);
			}

			Tree.OnLoadComplete (this);
		}
    }
}
