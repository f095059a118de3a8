using System;
using System.Windows.Input;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The trace commands of the menus (TraceCommands), on the active trace document. A part of its
    /// own, as it needs the documents part's TraceWindow.
    /// </summary>
    public partial class MainWindow
    {
        partial void BindTraceCommands()
        {
            CommandBindings.Add(new CommandBinding(TraceCommands.NewTrace, (s, e) => OpenTrace(null), Connected_CanExecute));
            CommandBindings.Add(new CommandBinding(TraceCommands.StartTracing,
                (s, e) => LoadPackage().TraceSettings.RegisterOutline(),
                (s, e) => e.CanExecute = LoadPackage()?.TraceSettings.HasCollector == true && !LoadPackage().TraceSettings.IsRunning));
            CommandBindings.Add(new CommandBinding(TraceCommands.StopTracing,
                (s, e) => LoadPackage().TraceSettings.FindTemplate(),
                (s, e) => e.CanExecute = LoadPackage()?.TraceSettings.IsRunning == true));
            CommandBindings.Add(new CommandBinding(TraceCommands.ResetAndRestart,
                (s, e) => ResetAndRestart(LoadPackage()),
                (s, e) => e.CanExecute = LoadPackage()?.TraceSettings.HasCollector == true));
        }

        /// <summary>
        /// The trace's collector is closed and a new one traces the same target at the same
        /// interval, in the same document.
        /// </summary>
        private async void ResetAndRestart(TraceWindow trace)
        {
            try
            {
                var settings = trace.TraceSettings;
                string target = settings.OriginalTarget;
                var address = settings.TargetIP;
                string hostName = settings.TargetHost?.HostName;
                TimeSpan interval = settings.UpdateMemory();
                settings.SplitAspect(true);
                await settings.DeployRegistry(target, address, hostName, null, interval, false);
            }
            catch (Exception ex)
            {
                ExceptionHandler.TestDirectory(ex);
            }
        }
    }
}
