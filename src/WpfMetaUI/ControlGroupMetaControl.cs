/*
 * Provides a container whose Grid, returned by GetChildPanel, holds child controls. The root
 * control reuses the tree's root panel. Other groups get a new Grid, wrapped in a titled GroupBox
 * when Label is set, and are placed on their parent.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class ControlGroupMetaControl : WPFMetaControl
    {
        #region Constructors

        public ControlGroupMetaControl()
        { }

        #endregion

        #region Fields

        private Grid _grid;
        private GroupBox _groupBox;

        #endregion

        #region Protected Methods

        protected override Panel GetChildPanel()
        {
            return _grid;
        }

        #endregion

        #region Public Methods

         public override FrameworkElement CreateWPFControl()
        {
            // The root is not placed on a parent panel, because its grid is already the tree's
            // panel.
            if (WPFTree.WPFRoot == this) {
                _grid = WPFTree.RootPanel;
                Element = _grid;
            } else {
                _grid = new Grid();

                if (!string.IsNullOrEmpty(Label)) {
                    _groupBox = new GroupBox();
                    _groupBox.Header = Label;
                    _groupBox.Content = _grid;
                    _grid.Margin = new Thickness(0, 6, 0, 0);
                    Element = _groupBox;
                } else {
                    Element = _grid;
                }

                Element.HorizontalAlignment = HorizontalAlignment.Stretch;
                PlaceElementOnPanel();
            }

            // Layout is reset for both root and nested groups.
            ResetLayout();
            return Element;
        }

        #endregion
    }
}
