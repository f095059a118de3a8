/*
 * Docking window for process selection that takes a view model and uses it as its DataContext. The
 * view model is disposed when ClearTextFile is called.
 */
using ActiproSoftware.Windows.Controls.Docking;
using IxdaRex.WPF.ProcessWindow;

namespace IxdaRex
{
    public partial class ContextSite : CommandEditor,
        System.Windows.Markup.IComponentConnector
    {
        private ProcessSelectorViewModel _processSelectorViewModel;

        public ContextSite(ProcessSelectorViewModel processSelectorViewModel, DockSite dockSite)
            :base(dockSite)
        {
            this._processSelectorViewModel = processSelectorViewModel;
            // Set before InitializeComponent so bindings in the loaded XAML resolve against this
            // view model from the start.
            this.DataContext = processSelectorViewModel;

            this.InitializeComponent();
        }

        #region DockWindow

        /// <summary>
        /// Release the view model
        /// </summary>
        public override void ClearTextFile()
        {
            _processSelectorViewModel.Dispose();
        }

        #endregion
    }
}
