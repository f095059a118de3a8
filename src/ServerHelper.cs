/*
 * Interface exposing a read-only sequence of alert log entries, a settable CloseContext, and a
 * cancel command.
 */
using System.Collections.Generic;
using System.Windows.Input;
using IxdaRex.WPF.Alerts;

namespace IxdaRex
{
    public interface ServerHelper
    {
        IEnumerable<AlertLogEntryModel> LogEntries { get; }
        ClientScope CloseContext { get; set; }
        ICommand CancelCommand { get; }
    }
}
