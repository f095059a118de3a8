using System.Threading.Tasks;
using System.Windows;

namespace IxdaRex
{
	/// <summary>
	/// The WPF side of the cleanup service: the bug-report window (ResourceScope). Kept apart so
	/// the service path never compiles or loads a WPF type.
	/// </summary>
	public partial class BitmapQueue
	{
		partial void ShowExceptionWindow(Seldevel.ExceptionManagement.ExceptionBundle exceiptionBundle, ref Task closed)
		{
			var closedSource = new TaskCompletionSource<object>();
			var win = new ResourceScope(exceiptionBundle, this) { ShowInTaskbar = true, WindowStartupLocation = WindowStartupLocation.CenterScreen };
			win.Show();
			win.Closed += (sender, args) => closedSource.SetResult(true);
			// 会显示一个非模式（非模式dialog不会阻塞UI线程）dialog
			closed = closedSource.Task;
		}

		partial void ShowExceptionDialog(Seldevel.ExceptionManagement.ExceptionBundle exceiptionBundle)
		{
			var dialog = new ResourceScope(exceiptionBundle, this) { ShowInTaskbar = true };
			_ = dialog.ShowDialog();
		}
	}
}
