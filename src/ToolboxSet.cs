using System.Collections.Generic;
using System.Windows.Input;
using IxdaRex.WPF.Alerts;

namespace IxdaRex
{
    /// <summary>
    /// View model of the alert-log window (StubCollection): the log entries, and the cancel
    /// command that closes the window through CloseContext.
    /// </summary>
    public interface ToolboxSet
    {
        IEnumerable<AlertLogEntryModel> LogEntries { get; }

        DriveContext CloseContext { get; set; }

        ICommand CancelCommand { get; }
    }
}
