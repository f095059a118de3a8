using System.Collections.Generic;

namespace IxdaRex
{
    public interface TreeNodeStack
    {
        IEnumerable<WPF.Alerts.AlertLogEntryModel> LogEntries { get; }

        ControlSet CloseContext { get; set; }

        System.Windows.Input.ICommand CancelCommand { get; }
    }
}
