/*
 * A modal window titled with a file name that shows an iteration count, cancels any close the user
 * starts from the window frame, and reports true only when UpdateMemory closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Seldevel.Common;
using Seldevel.ExceptionManagement;
using System.IO.Compression;
using NLog;
using Microsoft.Win32;
using System.Windows.Threading;
using Seldevel.Licensing;
using System.ServiceProcess;
using Topshelf;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class ProjectConverter : Window
    {
        /// <summary>
        /// Window_Closing checks this flag, and only UpdateMemory and the Cancel button set it
        /// before they close the window.
        /// </summary>
        bool canClose = false;
        int iteration = 0;
        bool bOK = false;

        public ProjectConverter(string filename)
        {
            InitializeComponent();
            lblTitle.Content = filename;
            UncheckGroup();
        }

        public void UncheckGroup()
        {
            // The constructor's call makes the label read "Iteration:1", and each later call adds
            // one.
            iteration++;
            lbIteration.Content = "Iteration:" + iteration.ToString();
        }

        public void UpdateMemory()
        {
            canClose = true;
            bOK = true;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!canClose)
                e.Cancel = true;
            // DialogResult can only be set on a window opened with ShowDialog. It ends true after
            // UpdateMemory and false after Cancel.
            this.DialogResult = bOK;
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            canClose = true;
            this.Close();
        }
    }
}
