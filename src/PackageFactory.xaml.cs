/*
 * Progress window for a download. It subscribes to a QueueType's progress and completion events,
 * shows a status text, and cancels the shared token when the user clicks Cancel or tries to close
 * before completion. Completion marks the task done and closes the window, which the closing
 * handler then lets through.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace IxdaRex
{
   public partial class PackageFactory : Window
   {
      private readonly CancellationTokenSource _cts;

      private bool _taskComplete;

      public PackageFactory(QueueType keywordsList, CancellationTokenSource pathHandle, string userData)
      {
         InitializeComponent();
         _cts = pathHandle;
         keywordsList.UpdateMemory += UpdateMemory;
         keywordsList.LoadPackage += UncheckGroup;

         StatusLabel.Content = userData;
      }

      private void UncheckGroup()
      {
         _taskComplete = true;
         Close();
      }

      private void UpdateMemory(long keywordsList, long pathHandle)
      {
         void ReduceMethod()
         {
            DownloadProgressBar.Maximum = pathHandle;
            DownloadProgressBar.Value = keywordsList;
         }

         // The bar update is handed to PageSerializer with this window's Dispatcher, because the
         // controls belong to the UI thread.
         PageSerializer.ClearTextFile(Dispatcher, ReduceMethod, DispatcherPriority.Normal);
      }

      private void Cancel_Click(object sender, RoutedEventArgs e)
      {
         _cts.Cancel();
      }

      private void Window_Closing(object sender, CancelEventArgs e)
      {
         if (!_taskComplete) {

            e.Cancel = true;
            _cts.Cancel();
         }
      }
   }
}
