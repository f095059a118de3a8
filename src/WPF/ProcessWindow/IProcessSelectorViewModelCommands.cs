/*
 * View-model surface for a process picker: a filterable, sortable view of found connections and a
 * command that starts a trace.
 */
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace IxdaRex.WPF.ProcessWindow
{
    public interface IProcessSelectorViewModelCommands
    {
        ICollectionView FoundConnectionsView
        {
            get;
        }

        ICommand StartTraceCommand
        {
            get;
        }
    }
}
