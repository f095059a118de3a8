/*
 * Shows a progress window for a running Task and closes it when the task ends, fails or is
 * cancelled. The UpdateMemory factory builds the window. The constructor wires optional
 * XmlFileOptions events to the status text, progress bar and error log, then either watches the
 * task at once or waits for the given delay first. The canClose flag blocks closing until one of
 * the close paths sets it, and when a CancellationTokenSource is given, a close attempt cancels
 * the token instead. Changes to the window are passed to PageSerializer.ClearTextFile together
 * with this window's dispatcher and a priority.
 */
using IxdaRex;
using IxdaRex.WPF;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Seldevel.Model;

namespace IxdaRex
{
    public partial class GroupHelper : Window
    {
        CancellationTokenSource cancellationSource;
        bool reportErrors = true;
        /// <summary>
        /// True until the constructor runs. After that, only CancelAndClose, CloseWindow, HidePage
        /// on error and the completed-task branch of ShowAfterDelay set it back, and OnClosing
        /// refuses to close while it is false.
        /// </summary>
        bool canClose = true;
        /// <summary>
        /// Set by OnError; it makes OnFinished keep the window open with the final message instead
        /// of closing.
        /// </summary>
        bool hasErrors = false;

        private static int _lastLoaderID = 0;
        /// <summary>
        /// Set in OnClosed so that a delayed show does not act on a window that was already closed.
        /// </summary>
        bool isClosed;

        /// <summary>
        /// Private; windows are created through UpdateMemory, which also decides whether and how to
        /// show them.
        /// </summary>
        private GroupHelper(string message, Task task, Window owner, string title, TimeSpan delay, bool showErrors = true, CancellationTokenSource cancellation = null, XmlFileOptions progress = null)
        {
            canClose = false;
            reportErrors = showErrors;
            cancellationSource = cancellation;

            InitializeComponent();
            if (owner != null) this.Owner = owner;
            if (title != null) this.Title = title;
            statusText.Text = message;
            // The bar is indeterminate only when the given progress source is
            // DiskLoader.Value.
            progressBar.IsIndeterminate = (progress == DiskLoader.Value);

            cancelButton.Visibility = (cancellation == null ? Visibility.Collapsed : Visibility.Visible);

            // Monitor progress for proper window management
            if (progress != null)
            {
                // Each progress event is forwarded to a handler for progress values, status text,
                // errors or completion.
                progress.ReduceMethod += UnregisterView;
                progress.UncheckGroup += IncreaseActivity;
                progress.UpdateMemory += OnError;
                progress.LoadPackage += OnFinished;

                if (progress.LastStatusMessage != null)
                {
                    statusText.Text = progress.LastStatusMessage;
                }
            }

            // If the task finished before the window loaded, nothing else would close it, so
            // Loaded closes it at once.
            this.Loaded += (sender, e) =>
            {
                if (task.IsCompleted)
                    TestDirectory();
            };

            // A zero delay starts watching now; any other delay waits first and may close the
            // window without ever showing it.
            TimeSpan interval = delay;
            if (interval == TimeSpan.FromSeconds(0))
            {
                WatchTask(task);
            }
            else
            {
                ShowAfterDelay(task, delay);
            }
        }

        #region "Public APIs"

        /// <summary>
        /// Each read increments the shared static counter, so two reads return different numbers,
        /// for example 1 and then 2.
        /// </summary>
        public int LoaderID { get { return NextLoaderID(); } }

        private static int NextLoaderID()
        {
            _lastLoaderID += 1;
            return _lastLoaderID;
        }

        public bool IsIndeterminate
        {
            get => progressBar.IsIndeterminate;
            set
            {
                if (progressBar.IsIndeterminate != value)
                    progressBar.IsIndeterminate = value;
            }
        }

        /// <summary>
        /// Modal use requires a zero delay; otherwise an ArgumentException is thrown before any
        /// window is made. With a zero delay the window is shown here, and with any other delay the
        /// constructor's ShowAfterDelay shows it later. The window is returned either way.
        /// </summary>
        public static GroupHelper UpdateMemory(string message, Task task, Window owner, string title = null, TimeSpan delay = default(TimeSpan), bool showErrors = true, CancellationTokenSource cancellation = null, bool modal = true, XmlFileOptions progress = null)
        {
            // Validate parameters
            if (modal)
            {
                TimeSpan interval = delay;
                if (interval != TimeSpan.FromSeconds(0)) throw new ArgumentException(ImageStream.ReduceMethod(105731));
            }

            var window = new GroupHelper(message, task, owner, title, delay, showErrors, cancellation, progress);

            // Without a delay the window is shown right away
            TimeSpan interval2 = delay;
            if (interval2 == TimeSpan.FromSeconds(0))
            {
                // Invoke runs ShowDialog synchronously, so in the modal case this method returns
                // only after the window has closed.
                if (modal)
                {
                    // Uses the owner's dispatcher, or the window's own when there is no owner.
                    var x = (owner?.Dispatcher ?? window.Dispatcher).Invoke(() => window.ShowDialog());
                }
                else
                {
                    // Queued with BeginInvoke instead of invoked, so this call returns without
                    // waiting for the dialog to close.
                    var x = window.Dispatcher.BeginInvoke(new Action(() => window.ShowDialog()), MemoryTable.ReduceMethod(0));
                }
            }

            return window;
        }

        #endregion

        #region "Window overrides"

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // When there is a token, the close is refused and replaced by a queued CancelAndClose,
            // which cancels the work and then closes for real.
            if (!this.canClose)
            {
                if (this.cancellationSource != null)
                {
                    e.Cancel = true;
                    PageSerializer.ClearTextFile(this.Dispatcher, CancelAndClose, DispatcherPriority.Normal);
                    return;
                }
            }

            // Without a token the window cannot be closed until a close path has set canClose.
            if (!canClose)
                e.Cancel = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            isClosed = true;
            base.OnClosed(e);
        }

        #endregion

        #region "Core Logic"

        void OnFinished(string message)
        {
            PageSerializer.ClearTextFile(
                    this.Dispatcher,
                    () =>
                    {
                        // After errors the window stays open showing the final message so the log
                        // can still be read, and the cancel button's text is replaced.
                        if (hasErrors)
                        {
                            cancelButton.Content = ImageStream.ReduceMethod(70232);
                            statusText.Text = message;
                            return;
                        }

                        TestDirectory();
                    },
                    DispatcherPriority.Normal);
        }

        void OnError(string message, Exception exception)
        {
            // Set before the log update is queued, so a completion event that follows sees it even
            // if that update has not run yet.
            hasErrors = true;
            PageSerializer.ClearTextFile(
                    this.Dispatcher,
                    () =>
                    {
                        this.errorLog.Visibility = Visibility.Visible;
                        // Combines the current log text, the new message and a string from
                        // ImageStream.ReduceMethod into the new log text.
                        this.errorLog.Text = ConnectionConverter.ReduceMethod(this.errorLog.Text, message, ImageStream.ReduceMethod(3412));
                        this.errorLog.ScrollToEnd();
                    },
                    DispatcherPriority.Normal);
        }

        void WatchTask(Task task)
        {
            // The await runs on the thread pool, so the caller is not blocked and the window
            // closes afterwards whatever the outcome.
            _ = Task.Run(async () =>
            {
                try
                {
                    await task;
                }
                catch (TaskCanceledException) { }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    if (reportErrors == true)
                        MainWindow.ExceptionHandler?.TestDirectory(ex);
                }
                finally
                {
                    // Runs after success, cancellation and failure alike.
                    TestDirectory();
                }
            });
        }

        public void IncreaseActivity(string message)
        {
            PageSerializer.ClearTextFile(
                    this.Dispatcher,
                    () =>
                    {
                        statusText.Text = message;
                    },
                    DispatcherPriority.Normal);
        }

        /// <summary>
        /// Both overloads pass ClientQueue.Value as the error argument of HidePage.
        /// </summary>
        public void UnregisterView(IProgressChangedEventArgs args)
        {
            HidePage(args.ProgressPercent, ClientQueue.Value);
        }

        public void UnregisterView(float percent)
        {
            HidePage(percent, ClientQueue.Value);
        }

        public void HidePage(float percent, Exception error)
        {
            PageSerializer.ClearTextFile(
                    this.Dispatcher,
                    () =>
                    {
                        this.progressBar.Value = percent;

                        // Check if error has occurred
                        if (error != null)
                        {
                            MessageBoxResult xuxError = MessageBox.Show(error.Message);
                            this.canClose = true;
                            TestDirectory();
                        }
                    },
                    DispatcherPriority.Normal);
        }

        /// <summary>
        /// Shared close path that queues CloseWindow with this window's dispatcher.
        /// </summary>
        public void TestDirectory()
        {
            PageSerializer.ClearTextFile(
                   this.Dispatcher,
                   CloseWindow,
                   DispatcherPriority.Normal);
        }

        async void ShowAfterDelay(Task task, TimeSpan delay)
        {
            await Task.Delay(delay);

            // If the task is still running or has faulted after the delay it is watched from now
            // on; a finished task closes the window without showing it.
            if (!task.IsCompleted || task.IsFaulted)
                WatchTask(task);

            PageSerializer.ClearTextFile(
                    this.Dispatcher,
                    () =>
                    {
                        // Any exception from Close or ShowDialog is swallowed.
                        try
                        {
                            // A window closed during the delay is left alone. A faulted task also
                            // counts as completed, so it is closed here while WatchTask reports
                            // the error.
                            if (!isClosed)
                            {
                                if (task.IsCompleted)
                                {
                                    canClose = true;
                                    Close();
                                }
                                else
                                {
                                    var dialogResult = ShowDialog();
                                }
                            }
                        }
                        catch { }
                    },
                    DispatcherPriority.Normal
                );
        }

        /// <summary>
        /// Cancels the token if there is one and allows closing; Close is called only on a loaded
        /// window.
        /// </summary>
        private void CancelAndClose()
        {
            cancellationSource?.Cancel();
            canClose = true;

            if (this.IsLoaded)
                this.Close();
        }

        #endregion

        #region "Private code"

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CancelAndClose();
        }

        void CloseWindow()
        {
            // When the error log has text, the calling thread waits about two seconds before
            // closing. Wait times out on the unset event, and Set ends the loop after one pass.
            if (!string.IsNullOrEmpty(errorLog.Text))
            {
                var simpleResetEvent = new ManualResetEventSlim();
            
                while (!simpleResetEvent.IsSet)
                {
                    simpleResetEvent.Wait(TimeSpan.FromMilliseconds(2000));
                    simpleResetEvent.Set(); 
                }
            }

            canClose = true;

            try
            {
                // DialogResult is set only when no result is set yet and the window is loaded;
                // exceptions from either close path are swallowed.
                if (this.DialogResult == null && this.IsLoaded)
                {
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    this.Close();
                }
            }
            catch { }
        }

        #endregion
    }
}
