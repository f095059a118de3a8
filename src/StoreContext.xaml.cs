/*
 * Shows a progress window that watches a Task and closes itself when the task finishes.
 * ShowForTask builds the window, and its constructor either starts a background wait that closes
 * the window on completion, or waits for a delay and only shows the window if the task is still
 * running. OnClosing blocks every close until iscanceledSet is true; the cancel path, the final
 * close, an early-finished delayed task and a reported progress exception all set it. When a
 * DriveTree model is given, its events drive the percentage, message, log and completion, and each
 * handler marshals its work to the UI thread through Dispatcher.Invoke.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using IxdaRex.WPF;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for StoreContext.xaml
    /// </summary>
    public partial class StoreContext : Window
    {
        private CancellationTokenSource cancelToken;
        private bool reportErrors = true;
        /// <summary>
        /// Set in OnClosed and read by DelayAndCheckTask so that a closed window is neither shown
        /// nor closed again.
        /// </summary>
        private bool isClosing;
        /// <summary>
        /// Set by AppendLog; once it is set, ShowCompleted keeps the window open so the log can be
        /// read.
        /// </summary>
        private bool hasLog;
        /// <summary>
        /// The gate OnClosing checks; until it is true, any attempt to close the window is
        /// cancelled.
        /// </summary>
        private bool iscanceledSet;

        /// <summary>
        /// The counter is static, so it is shared by all windows. Every read of LoaderID increments
        /// it, giving 1, then 2, and so on.
        /// </summary>
        static int _lastLoaderID = 0;

        public int LoaderID => nextID();

        private static int nextID()
        {
            _lastLoaderID++;
            return _lastLoaderID;
        }

        public bool IsIndeterminate
        {
            get => uiProgress.IsIndeterminate;
            set
            {
                if (uiProgress.IsIndeterminate != value)
                {
                    uiProgress.IsIndeterminate = value;
                }
            }
        }

        StoreContext(string message, Task task, Window owner, string caption, TimeSpan delay, bool reportErrors, CancellationTokenSource ct, DriveTree model)
        {
            InitializeComponent();
            if (owner != null)
            {
                this.Owner = owner;
            }
            if (caption != null)
            {
                this.Title = caption;
            }
            uiLabel.Text = message;
            // Without a model nothing reports a percentage, so the bar just animates.
            uiProgress.IsIndeterminate = model == null;
            uiCancel.Visibility = ct == null ? Visibility.Collapsed : Visibility.Visible;

            this.reportErrors = reportErrors;
            this.cancelToken = ct;
            if (model != null)
            {
                model.ClearTextFile += new TreeNodeOptions(UpdateProgress);
                model.CopyPciture += new TextFileLayout(SetMessage);
                model.PrintBitmap += new NodeToken(AppendLog);
                model.IncreaseTextFile += new GroupToken(ShowCompleted);
                // A status message already raised by the model replaces the passed message, so a
                // window opened mid-run shows the current status.
                if (model.LastStatusMessage != null)
                {
                    uiLabel.Text = model.LastStatusMessage;
                }
            }
            // Covers a task that had already finished when the window loaded, so the window does
            // not stay open with nothing left to wait for.
            this.Loaded += (sender, e) =>
            {
                if (task.IsCompleted)
                {
                    CloseProgress();
                }
            };

            // A default (zero) delay means the task is watched right away; otherwise
            // DelayAndCheckTask decides later whether to show the window at all.
            if (delay == default(TimeSpan))
            {
                CloseWhenTaskCompletes(task);
            }
            else
            {
                DelayAndCheckTask(task, delay);
            }
        }

        public static StoreContext ShowForTask(string message, Task task, Window owner, string caption = null, TimeSpan delay = default(TimeSpan), bool reportErrors = true, CancellationTokenSource ct = null, bool showDialog = true, DriveTree model = null)
        {
            if (showDialog)
            {
                if (delay != default(TimeSpan)) //A blocking dialog cannot wait for a delay
                {
                    // A modal dialog would block the caller, so a delay cannot be combined with
                    // showDialog.
                    throw new ArgumentException(_Strings.UseOpenDialogueMethodInstead);
                }
            }

            // The constructor already starts watching the task before the window is shown here.
            StoreContext promptForm = new StoreContext(message, task, owner, caption, delay, reportErrors, ct, model);

            if (delay == default(TimeSpan)) //With a delay the window shows itself once the delay has passed
            {
                if (showDialog)
                {
                    (owner?.Dispatcher ?? promptForm.Dispatcher).Invoke((Func<bool?>)(promptForm.ShowDialog));//Displays child window on UI thread, while the owner is frozen
                }
                else
                {
                    promptForm.Dispatcher.BeginInvoke(new Action(() => { promptForm.ShowDialog(); }), DispatcherPriority.Background);//Queues the child window, the caller is free to continue method logic
                }
            }

            return promptForm;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // When a token exists, the close is cancelled and CancelActivity is queued. It sets
            // iscanceledSet and calls Close again, which then passes. Example: the user clicks X,
            // the close is refused, the token is cancelled, and the window closes.
            if (!this.iscanceledSet && this.cancelToken != null)
            {
                e.Cancel = true;
                Dispatcher.BeginInvoke(new Action(CancelActivity), DispatcherPriority.Normal);
            }
            else if (!this.iscanceledSet)//nothing to cancel, wait for the task
            {
                e.Cancel = true;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            this.isClosing = true;
            base.OnClosed(e);
        }

        void ShowCompleted(string message)
        {
            // With a log, the window stays open showing the final message, and the button is
            // relabelled Close; clicking it runs CancelActivity, which closes the window.
            Dispatcher.Invoke(() =>
            {
                if (this.hasLog)
                {
                    uiCancel.Content = _Strings.Close;
                    uiLabel.Text = message;
                }
                else
                {
                    this.CloseProgress();
                }
            }, DispatcherPriority.Normal);
        }

        void AppendLog(string message, Exception exception)
        {
            // Set on the calling thread before the UI update is dispatched.
            this.hasLog = true;
            Dispatcher.Invoke(() =>
            {
                uiLog.Visibility = Visibility.Visible;
                uiLog.Text = uiLog.Text + message + StoreTree.ClearTextFile(3412);
                // Keeps the newest log entry in view.
                uiLog.ScrollToEnd();
            }, DispatcherPriority.Normal);
        }

        void CloseWhenTaskCompletes(Task wrapper)
        {
            // Runs on the thread pool, so the caller never blocks on the task. Cancellation
            // exceptions end silently, and other exceptions go to MainWindow.ExceptionHandler only
            // when reportErrors is true. The finally block closes the window whatever the outcome.
            Task.Run(async () =>
            {
                try
                {
                    await wrapper;
                }
                catch (TaskCanceledException)
                {
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    if (this.reportErrors)
                    {
                        MainWindow.ExceptionHandler?.ViewResource(ex);
                    }
                }
                finally
                {
                    CloseProgress();
                }
            });
        }

        public void SetMessage(string message)
        {
            Dispatcher.Invoke(() =>
            {
                uiLabel.Text = message;
            }, DispatcherPriority.Normal);
        }

        public void UpdateProgress(Seldevel.Model.IProgressChangedEventArgs e)
        {
            UpdateProgress(e.ProgressPercent, null);
        }

        public void UpdateProgress(float progressPercentage)
        {
            UpdateProgress(progressPercentage, null);
        }

        public void UpdateProgress(float progressPercentage, Exception exception)
        {
            Dispatcher.Invoke(() =>
            {
                uiProgress.Value = progressPercentage;
                if (exception != null)
                {
                    // The message box blocks until dismissed; the flag is then set so that the
                    // close is not refused by OnClosing.
                    System.Windows.MessageBoxResult result = MessageBox.Show(exception.Message);
                    this.iscanceledSet = true;
                    this.CloseProgress();
                }
            }, DispatcherPriority.Normal);
        }

        public void CloseProgress()
        {
            // Invoke blocks the calling thread until the close has run on the UI thread.
            Dispatcher.Invoke(CloseOnUiThread, DispatcherPriority.Normal);
        }

        async void DelayAndCheckTask(Task wrapper, TimeSpan delayTime)
        {
            // Example: with a 2 s delay, a task that takes 1 s is complete here, so the window is
            // closed without ever appearing. A task that takes 5 s gets a watcher, and ShowDialog
            // below blocks until that watcher closes the window.
            await Task.Delay(delayTime);
            if (!wrapper.IsCompleted)
            {
                this.CloseWhenTaskCompletes(wrapper);
            }
            Dispatcher.Invoke(() =>
            {
                try
                {
                    if (!this.isClosing)
                    {
                        if (wrapper.IsCompleted)
                        {
                            this.iscanceledSet = true;
                            this.Close();
                        }
                        else//still running, show the window
                        {
                            this.ShowDialog();
                        }
                    }
                }
                catch
                {
                }
            }, DispatcherPriority.Normal);
        }

        void CloseOnUiThread()
        {
            if (!string.IsNullOrEmpty(uiLog.Text))
            {
                //leave the log readable for a moment before closing
                using (ManualResetEventSlim pause = new ManualResetEventSlim())
                {
                    // Nothing sets the event, so this waits the full 2000 ms on the UI thread.
                    pause.Wait(TimeSpan.FromMilliseconds(2000));
                }
            }
            // Set before Close so that OnClosing lets this close through.
            this.iscanceledSet = true;
            try
            {
                // Setting DialogResult on a loaded modal window closes it and makes ShowDialog
                // return true. WPF throws InvalidOperationException if the window was not shown as
                // a dialog, and the empty catch absorbs it.
                if (!this.DialogResult.HasValue && this.IsLoaded)
                {
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    this.Close();
                }
            }
            catch
            {
            }
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            CancelActivity();
        }

        void CancelActivity()
        {
            // The token is optional, and the window is only closed once it has loaded.
            this.cancelToken?.Cancel();
            this.iscanceledSet = true;
            if (this.IsLoaded)
            {
                this.Close();
            }
        }
    }
}
