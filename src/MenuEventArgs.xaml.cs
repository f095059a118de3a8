using System.Windows;

namespace IxdaRex
{
    public partial class MenuEventArgs : Window
    {
        public MenuEventArgs(string question, string defaultAnswer = "")
        {
            InitializeComponent();
            lblQuestion.Content = question;
            txtAnswer.Text = defaultAnswer;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // Runs after rendering so the focus and selection land on a visible box and typing
            // replaces the default.
            txtAnswer.SelectAll();
            txtAnswer.Focus();
        }

        public string Answer
        {
            get { return txtAnswer.Text; }
        }

        /// <summary>
        /// Returns the typed text, or null when the dialog is cancelled or closed without OK.
        /// </summary>
        public static string UncheckGroup(string question, string defaultAnswer = "")
        {
            MenuEventArgs win = new MenuEventArgs(question, defaultAnswer);
            if (!win.ShowDialog().Value)
            {
                return null;
            }
            return win.Answer;
        }
    }
}
