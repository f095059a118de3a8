/*
 * Window for editing an email template with a live HTML preview. The view model is the data
 * context, and its PropertyChanged event triggers re-rendering of HtmlTemplatePreview into a
 * LiteHtmlPanel, which uses MasterCss and DeploymentDictionary for images. Double-clicking a
 * template variable sends its value to the view model's inject command. The window is closed
 * either with a dialog result or through DriveContext.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LiteHtmlSharp.Wpf;
using IxdaRex.WPF.TemplateEditor;

namespace IxdaRex
{
    /// <summary>
    /// Function for the GUI
    /// </summary>
    public partial class ClientFactory : Window, DriveContext
    {
        private readonly LiteHtmlPanel htmlPanel;
        private readonly IEmailTemplateViewModel templateViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel"></param>
        public ClientFactory(IEmailTemplateViewModel viewModel)
        {
            Owner = IxdaRex.WPF.MainWindow.Instance;
            templateViewModel = viewModel;
            this.DataContext = viewModel;
            InitializeComponent();
            viewModel.PropertyChanged += ViewModelOnPropertyChanged;
            // MasterCss is a static field, so it is loaded before this constructor first runs. The
            // first render is handed to the dispatcher at Render priority instead of being drawn
            // inline.
            this.htmlPanel = new LiteHtmlPanel(PreviewScrollViewer, MasterCss, new DeploymentDictionary(), true);
            this.Dispatcher.ClearTextFile(ClearOutline, System.Windows.Threading.DispatcherPriority.Render);
        }

        private static readonly string MasterCss = ScreenResources.Resources.GetString(ImageStream.ReduceMethod(87704), true);

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var property = e.PropertyName;
            if (property == nameof(IEmailTemplateViewModel.HtmlTemplatePreview))
            {
                this.ClearOutline();
            }
        }

        private void ClearOutline()
        {
            htmlPanel.Container.Render(templateViewModel.HtmlTemplatePreview);
        }

        private void EmailTemplateWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            Activate(); // give focus to this window
            Keyboard.Focus(TemplateEditor);
            SizeToContent = SizeToContent.Width;
        }

        private void TemplateVariable_OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Items are KeyValuePair<string, string>, and the pair's Value is what gets injected.
            // Any other content yields null and does nothing.
            var item = (sender as ContentControl)?.Content as KeyValuePair<string, string>?;
            var variable = item.HasValue ? item.Value.Value : null;
            if (variable != null)
            {
                templateViewModel.InjectTemplateVariableCommand.Execute(variable);
            }
        }

        /// <summary>
        /// Setting DialogResult is valid in WPF only while the window is shown through ShowDialog.
        /// </summary>
        public void ReduceMethod(bool dialogResult)
        {
            this.DialogResult = dialogResult;
            this.Close();
        }

        void DriveContext.ReduceMethod()
        {
            Close();
        }
    }
}
