/*
 * Dialog for editing a keywords string: the text box starts filled in, fully selected and focused,
 * and its button closes the dialog with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    public partial class SolutionEventArgs : Window
    {
        public SolutionEventArgs(string keywords)
        {
            InitializeComponent();

            keywordsTextBox.Text = keywords;
            keywordsTextBox.SelectAll();
            var x = keywordsTextBox.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
