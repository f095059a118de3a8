/*
 * Shows a modal prompt with a question label and a pre-filled text box, and returns the typed text
 * when the user confirms.
 */
using LocalizationResources;
using System;
using System.Windows;
using System.Windows.Controls;
using Seldevel.Licensing;
using Seldevel.Licensing.KeyValidator;

namespace IxdaRex
{
    public partial class AspectScope : System.Windows.Window
    {
        public AspectScope(string fullListing, string defaultVal = "")
        {
            InitializeComponent();
            lblQuestion.Content = fullListing;
            txtAnswer.Text = defaultVal;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Runs once the window content is drawn, so selecting and focusing the text lets the user
        /// replace the default just by typing.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            txtAnswer.SelectAll();
            txtAnswer.Focus();
        }

        public string Answer
        {
            get
            {
                return txtAnswer.Text;
            }
        }

        public static string LoadConnection(string fullListing, string defaultVal = "")
        {
            var vdGraph = new AspectScope(fullListing, defaultVal);
            // ShowDialog yields true only when OK has set DialogResult; closing the window any
            // other way gives false, and the method returns null.
            if (vdGraph.ShowDialog().Value)
                return vdGraph.Answer;
            else
                return null;

        }
    }
}
