/*
 * Shows a modal dialog owned by the main window and turns the user's choices into an
 * ActionAttribute. LoadConnection builds the prompt text from the source and returns null when the
 * user cancels.
 */
using System.Windows;
using System.Collections.Generic;
using IxdaRex.WPF;
using System.Windows.Controls;
using LocalizationResources;

namespace IxdaRex {
	
	 public partial class OutlineTable : Window {
		public OutlineTable() {
			this.InitializeComponent();
		}
		private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            this.DialogResult = true;
        }

        public static ActionAttribute LoadConnection(VectorCollection source)
        {
            OutlineTable dialog = new OutlineTable() { Owner = MainWindow.Instance};
            dialog.promptRun.Text = string.Format(Strings.ExportAsTextDialogInFocus, source.SelectPackage());
            // A null dialog result, as when the window is closed without one, counts as a cancel.
            if (!dialog.ShowDialog().GetValueOrDefault()) return null;
            return new ActionAttribute()
            {
                DateFormat = ((ComboBoxItem)dialog.dateFormatComboBox.SelectedItem).Tag.ToString(),
                OnlyCurrentSampleSet = dialog.currentSampleSetRadio.IsChecked.GetValueOrDefault(),
                WideFormat = dialog.wideFormatRadio.IsChecked.GetValueOrDefault()
            };
        }
    }
}
