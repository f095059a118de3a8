/*
 * A window owned by the main window that collects notification messages in a text box and raises
 * WindowClosing when it closes, so subscribers learn it is gone.
 */
using System;
using IxdaRex.WPF;
using Seldevel.Controller;

namespace IxdaRex
{
    public partial class BookmarkDesigner
    {
        public event Action WindowClosing;

        public BookmarkDesigner()
        {
            Owner = MainWindow.Instance;

            InitializeComponent();
        }

        public void UncheckGroup(ISentinelOfflineNotificationArgs args)
        {
            // This rewrites the message on the caller's args object, not only on the text that is
            // shown.
            args.Message = args.Message.Replace("\n", " ");

            // Later messages are set apart by a blank line: existing "A" plus "B" becomes
            // "A\n\nB", while an empty box gets "B" alone.
            messagesTextBox.AppendText(!string.IsNullOrEmpty(messagesTextBox.Text) ? string.Format("\n\n{0}", args.Message) : args.Message);
        }

        private void OkButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Copying to a local first means a subscriber that detaches after the null check
            // cannot cause a null call.
            Action handler = WindowClosing;
            if (handler != null) handler();
        }
    }
}
