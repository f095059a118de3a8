/*
 * A meta control with no visual element: CreateWPFControl returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class HiddenMetaControl : WPFMetaControl
    {
        #region Constructors

        public HiddenMetaControl()
        { }

        #endregion

        #region Public Methods

         public override FrameworkElement CreateWPFControl()
        {
            return null;
        }

        #endregion
    }
}
