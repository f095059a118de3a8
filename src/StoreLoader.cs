/*
 * A window owned by the main window that opens clicked hyperlinks externally.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
using IxdaRex.WPF;

namespace IxdaRex
{
	public partial class StoreLoader : Window
	{
		public StoreLoader()
		{
			// The owner is set before InitializeComponent, so MainWindow.Instance must already
			// exist.
			this.Owner = MainWindow.Instance;
			this.InitializeComponent();
		}
		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.ToString()));
		}
	}
}
