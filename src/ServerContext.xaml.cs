/*
 * User control whose OnClick handler re-raises a routed click as its own plain Click event.
 */
namespace IxdaRex {
	using System;
	using System.Windows;
	using System.Windows.Controls;

	public partial class ServerContext : UserControl {
		public ServerContext() {
			this.InitializeComponent();
		}

		public event EventHandler Click;

		private void OnClick(object sender, RoutedEventArgs e) {
			// Nothing is raised when no listener is attached; the original sender is forwarded
			// rather than this control.
			Click?.Invoke(sender, e);
		}
	}
}
