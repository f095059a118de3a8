/*
 * Binding contract for a process selector: a view of found connections plus a start-trace command.
 */
namespace IxdaRex.WPF.ProcessWindow
{
	using System.ComponentModel;
	using System.Windows.Input;

	public interface IProcessSelectorViewModel
	{
		// Bindable properties
		ICollectionView FoundConnectionsView { get; }

		// Commands
		ICommand StartTraceCommand { get; }
	}
}
