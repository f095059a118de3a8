/*
 * A modal options dialog that UncheckGroup opens over the main window, then turns into a
 * PartitionLoader from the chosen settings, or null when cancelled.
 */
using System.Windows;
using System.Windows.Controls;
using IxdaRex.WPF;
using LocalizationResources;

namespace IxdaRex
{
    public partial class MenuService : Window
    {
        public MenuService()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            this.DialogResult = true;
        }

        public static PartitionLoader UncheckGroup(AddinFactory target)
        {
            var dialog = new MenuService { Owner = MainWindow.Instance };
            dialog.ExportAsTextDialogContext.Text = string.Format(Strings.ExportAsTextDialogInFocus, target.ClearTemplate());
            // Closing without the button leaves ShowDialog at false or null, and both count as a
            // cancel.
            if (!dialog.ShowDialog().GetValueOrDefault()) return null;

            // DateFormat is taken from the selected item's Tag, and an unchecked radio gives
            // false.
            return new PartitionLoader
            {
                DateFormat = ((ComboBoxItem)dialog.dateFormatComboBox.SelectedItem).Tag.ToString(),
                OnlyCurrentSampleSet = dialog.currentSampleSetRadio.IsChecked.GetValueOrDefault(),
                WideFormat = dialog.wideFormatRadio.IsChecked.GetValueOrDefault()
            };
        }
    }
}
