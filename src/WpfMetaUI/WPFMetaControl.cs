/*
 * Adapts a MetaUI control to WPF. GenerateBranch walks the control tree depth first, creating each
 * element once through the CreateWPFControl override and on later passes only repositioning it
 * with ResetLayout. Elements are added to the panel their parent supplies and are stacked
 * vertically by margins: each visible element reports its bottom edge through SetChildYOffset, and
 * the next control's top margin comes from GetChildYOffset. Labels that name the same alignment
 * group share one width so their boxes line up, and Sync mirrors Enabled and Visible onto the
 * element held in Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI {
	public class WPFMetaControl : MetaUI.MetaControl {
		public FrameworkElement Element;

		/// <summary>
		/// Gap in device-independent pixels between a label and its box, and beside a parent
		/// element.
		/// </summary>
		protected const int Padding = 6;

		protected const int VerticalPadding = 6;

		public Label LabelCtrl;

		public Label PostLabel;

		public WPFMetaControl () {}

		public WPFMetaTree WPFTree {
			get
			{
				return Tree as WPFMetaTree;
			}
		}

		public WPFMetaControl WPFParent {
			get
			{
				return Parent as WPFMetaControl;
			}
		}

		/// <summary>
		/// The request climbs to the nearest ancestor that overrides this method, and the root
		/// returns null.
		/// </summary>
		protected virtual Panel GetChildPanel () {
			if(this.WPFParent != null)
			{
				return this.WPFParent.GetChildPanel();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// A control's own element goes into the panel that its parent provides for children.
		/// </summary>
		protected virtual Panel GetPanel () {
			if(this.WPFParent != null)
			{
				return this.WPFParent.GetChildPanel();
			}
			else
			{
				return null;
			}
		}

		public virtual FrameworkElement CreateWPFControl () {
			return null;
		}

		public override void SetupControl () {
			GenerateBranch();
		}

		public WPFMetaControl GetNavigationParent () {
			for(var parent = this.WPFParent; parent != null; parent = parent.WPFParent)
			{
				if(parent.Type == MetaUI.ControlType.Navigation)
				{
					return parent;
				}
				else if(parent.Type == MetaUI.ControlType.NavigationItem)
				{
					return parent;
				}
			}
			return null;
		}

		/// <summary>
		/// The first call creates the element and marks ControlCreated. Later calls keep the
		/// element and only recompute its margins.
		/// </summary>
		public virtual void GenerateBranch () {
			if(this.Element != null)
			{
				this.ResetLayout();
			}
			else
			{
				this.Element = CreateWPFControl();
				this.ControlCreated = true;
			}
			if(this.Element != null && this.Element.Visibility == Visibility.Visible)
			{
				this.Element.UpdateLayout();
				// The element's bottom edge becomes the offset for what follows. For example, a
				// top margin of 20 and a height of 24 give 44.
				var yOffset = this.Element.Margin.Top + this.Element.ActualHeight;
				if(yOffset > 0)
				{
					SetChildYOffset(yOffset);
				}
			}
			if(Children != null) {
				foreach (var child in Children) {
					((WPFMetaControl)child).GenerateBranch();
				}
				if(this.ChildYOffset > 0 && this.Element != null && this.Element.Visibility == Visibility.Visible)
				{
					var yOffset = this.Element.Margin.Top + this.Element.ActualHeight;
					SetChildYOffset(yOffset);
				}
			}
		}

		protected void UpdateFromAlignGroup () {
			var alignGroup = GetAlignmentGroup();
			if(alignGroup != null)
			{
				// Requires LabelCtrl to be set, which ResetLayout checks first. The label starts
				// at the group's LabelX, takes the shared width and is right aligned, so its text
				// ends next to the box.
				alignGroup.SetLabelWidth(this);
				LabelCtrl.Margin = new Thickness(alignGroup.LabelX, LabelCtrl.Margin.Top, Padding, 0);
				LabelCtrl.Width = alignGroup.Width;
				LabelCtrl.HorizontalContentAlignment = HorizontalAlignment.Right;
				LabelCtrl.UpdateLayout();
			}
		}

		protected AlignmentGroup GetAlignmentGroup () {
			var groupName = this.GetAttribute <string>("AlignmentGroup");
			if(!string.IsNullOrEmpty(groupName))
			{
				// The tree creates a group on first request, so every control naming the same
				// group shares one instance.
				return this.WPFTree.GetAlignGroup(groupName);
			}
			return null;
		}

		public void PlaceElementsOnPanel (List<FrameworkElement> elements) {
			// A lone element is used as is. Otherwise the elements sit in a horizontal StackPanel
			// with a gap of Padding after the label and before the postfix.
			if(elements.Count == 1) {
				this.Element = elements[0];
			}
			else {
				var stack = new StackPanel();
				stack.Orientation = Orientation.Horizontal;
				this.Element = stack;
				foreach(var item in elements) {
					if(item == this.PostLabel) {
						item.Margin = new Thickness(Padding, 0, 0, 0);
					}
					else if(item == this.LabelCtrl) {
						item.Margin = new Thickness(0, 0, Padding, 0);
					}
					item.VerticalAlignment = VerticalAlignment.Center;
					item.HorizontalAlignment = HorizontalAlignment.Left;
					stack.Children.Add(item);
				}
			}
			this.PlaceElementOnPanel();
		}

		public void PlaceElementOnPanel () {
			this.Element.VerticalAlignment = VerticalAlignment.Top;
			var panel = GetPanel();
			if(panel != null) {
				panel.Children.Add(this.Element);
				// UpdateLayout measures the element before ResetLayout reads its size. With no
				// panel, the element is not added anywhere.
				panel.UpdateLayout();
				this.ResetLayout();
			}
		}

		public override void ClearChildren () {
			base.ClearChildren();
			// Offsets are cleared so that regenerated children start again from the top.
			this.ResetOffsets();
		}

		public virtual void ResetLayout () {
			// The root and controls without an element are not repositioned.
			if(this == this.WPFTree.Root || this.Element == null)
			{
				return;
			}
			if(this.LabelCtrl != null)
			{
				this.LabelCtrl.UpdateLayout();
				UpdateFromAlignGroup();
			}
			FrameworkElement parentElement = null;
			// Inside groups and navigation, controls stack vertically instead of sitting beside
			// their parent's element.
			if(this.WPFParent != null && this.WPFParent.Type != MetaUI.ControlType.ControlGroup && this.WPFParent.Type != MetaUI.ControlType.NavigationItem && this.WPFParent.Type != MetaUI.ControlType.Navigation)
			{
				parentElement = this.WPFParent.Element;
			}
			var top = GetChildYOffset();
			// A 6-pixel gap is added below the previous element, so an offset of 44 gives a top
			// margin of 50. The first control, at 0, stays at 0.
			if(top > 0)
			{
				top += 6;
			}
			if(parentElement == null) {
				this.Element.Margin = new Thickness(0, top, 0, 0);
			}
			else {
				// The element sits to the right of its parent on the same row: a parent 120 wide
				// gives a left margin of 126.
				var left = this.WPFParent.Element.DesiredSize.Width + Padding;
				var parentTop = parentElement.Margin.Top;
				this.Element.Margin = new Thickness(left, parentTop, 0, 0);
			}
		}

		public override void Sync () {
			var element = this.Tag as FrameworkElement;
			if(element != null) {
				element.IsEnabled = this.Enabled;
				var vis = this.Visible? Visibility.Visible : Visibility.Collapsed;
				if(element.Visibility != vis) {
					element.Visibility = vis;
					// A visibility change rebuilds the enclosing navigation branch so that
					// collapsed controls stop taking vertical space.
					var navParent = GetNavigationParent();
					if(navParent != null) {
						navParent.GenerateBranch();
					}
				}
			}
			if(element is Button) {
				((Button)element).Content = this.Label;
			}
		}

		public FrameworkElement GetParentElement () {
			// The control's own label is preferred; otherwise the parent's element is used, except
			// under a NavigationItem or ControlGroup.
			if(this.LabelCtrl != null)
			{
				return this.LabelCtrl;
			}
			if(this.WPFParent.Element != null && this.WPFParent.Type != MetaUI.ControlType.NavigationItem && this.WPFParent.Type != MetaUI.ControlType.ControlGroup)
			{
				return this.WPFParent.Element;
			}
			return null;
		}

		public virtual void ChildChanged (WPFMetaControl meta) {
		}

		public virtual void ChildAdded (WPFMetaControl meta) {
		}

		public virtual void ChildRemove (WPFMetaControl meta) {
		}

		public override void Detach () {
			// The element is removed from the parent's panel before the base detaches the control.
			var panel = GetPanel() as Panel;
			if(panel != null && this.Element != null)
			{
				panel.Children.Remove(this.Element);
			}
			base.Detach();
		}

		protected void button_clicked (object sender, RoutedEventArgs e) {
			this.WPFTree.InvokeScript(this, MetaUI.ScriptType.OnClick);
		}

		public void SizeControlFromMaxChars (FrameworkElement element) {
			element.HorizontalAlignment = HorizontalAlignment.Left;
			element.VerticalAlignment = VerticalAlignment.Top;
			var maxChars = this.GetAttribute <int>("MaxChars");
			// A TextBox with no MaxChars is treated as 1, which gives one column 50 wide.
			if(maxChars == 0 && element is TextBox) {
				maxChars = 1;
			}
			if(maxChars == -1)
			{
				element.Width = double.NaN;
				element.HorizontalAlignment = HorizontalAlignment.Stretch;
				return;
			}
			else if(maxChars > 0)
			{
				// Width grows by 50 for every started ten characters: 25 gives 3 columns, so 150.
				// A MaxChars of 0 on other elements, or a negative value other than -1, leaves the
				// width unchanged.
				var columns = (maxChars / 10) + 1;
				element.Width = columns * 50;
			}
		}
	}
} // ns
