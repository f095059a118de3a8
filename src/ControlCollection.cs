/*
 * A window that renders a document with LiteHtml and lets the user choose when to be reminded of a
 * new version, or start a download instead. The combo box maps each label to a day count. Both OK
 * and closing the window route that count through SetNotificationMethod, which writes the reminder
 * date and method onto the DriveEditor. If the window is closed without OK, the next-run setting
 * is applied.
 */
using GalaSoft.MvvmLight.Messaging;
using LiteHtmlSharp.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using IxdaRex.WPF;
using System.Windows.Threading;

namespace IxdaRex
{
	public partial class ControlCollection : Window
	{
		/// <summary>
		/// The stylesheet is read from an embedded resource once and then shared by every instance
		/// of the window.
		/// </summary>
		private static readonly string MasterCss = EmbeddedHelper
			.GetStringFromResource(
				"Plotting.Plotting.ControlCollection.Markdown.css", true);
		private readonly string _htmlDoc;
		private readonly LiteHtmlPanel _panel;
		private readonly DriveEditor _userData;
		private bool _fClosedCorrectly;
		/// <summary>
		/// These are sentinel day counts: 0 means remind on the next run and -3 means start a
		/// download. The values -1 and -2 are handled inside SetNotificationMethod.
		/// </summary>
		private const int NotifyNextRun = 0;
		private const int DownloadNow = -3;

		public ControlCollection(string documentText, string changelogUrl, DriveEditor userData)
		{
			InitializeComponent();
			this._panel = new LiteHtmlPanel(this.hostingPanel, MasterCss, new ActionStack(), true);
			this._panel.LinkClicked += this.OpenLink;
			this._panel.Container.Render(documentText);
			this._htmlDoc = changelogUrl;
			this._userData = userData;
			// Each value is the number of days until the next reminder, for example "In 1 Week" is
			// 7. The negative values are sentinels, and both download labels share -3.
			var items = new Dictionary<string, int> {
				{ "Download Now", DownloadNow },
				{ "Install Now", DownloadNow },
				{ "Ask Tomorrow", 1 },
				{ "After Next Update", -1 },
				{ "In 2 Days", 2 },
				{ "In 1 Week", 7},
				{ "In 2 Weeks", 2 * 7},
				{ "In 1 Month", 30},
				{ "Never", -2 }
			};
            
			this.comboBox.SetBinding(
				ItemsControl.ItemsSourceProperty,
				new Binding { Source = items });

			this.comboBox.DisplayMemberPath = "Key";
			this.comboBox.SelectedValuePath = "Value";
			// Preselecting the first entry makes sure SelectedValue is set before OkayButton_Click
			// casts it to int.
			this.comboBox.SelectedIndex = 0;
		}

		private void OpenLink(string url)
		{
			if (!string.IsNullOrEmpty(url)) {
				var _ = System.Diagnostics.Process.Start(url);
			}
		}

		private async void StartDownload()
		{
			// The changelog address must be an absolute, well-formed URI, or the Uri constructor
			// throws.
			var currentNotice = new Uri(this._htmlDoc);
			var file = await new ConditionQueue(currentNotice)
				.UncheckGroup("Clipboard Manager");

			// A null result leaves nothing to open, so no process is started.
			if (file == null) {
				return;
			}
			System.Diagnostics.Process.Start(file.FullName);
		}

		/// <summary>
		/// Branch order matters here. Because -3 is tested before the general negative branch, it
		/// starts a download and leaves the stored date and method untouched. Zero sets the date to
		/// now. A positive count, such as 14, sets it to now plus 14 days, and both of these use
		/// the Normal method.
		/// </summary>
		private void SetNotificationMethod(int day)
		{
			if (day == DownloadNow) {
				// Invoke runs the download start synchronously on this window's dispatcher thread.
				this.Dispatcher.Invoke(
					this.StartDownloadOnDispatcher, DispatcherPriority.Normal);
			}
			else if (day < 0) {
				this._userData.DelayVersionNotificationTill = default(DateTime);

				if (day == -2) {
					this._userData.NotifyVersionMethod = NotifyVersionMethod.Never;
				}
				else if (day == -1) {
					this._userData.NotifyVersionMethod = NotifyVersionMethod.NextVersion;
				}
			}
			else if (day == NotifyNextRun) {
				this._userData.DelayVersionNotificationTill = DateTime.Now;
				this._userData.NotifyVersionMethod = NotifyVersionMethod.Normal;
			}
			else {
				this._userData.DelayVersionNotificationTill = DateTime.Now.AddDays(day);
				this._userData.NotifyVersionMethod = NotifyVersionMethod.Normal;
			}

			// Every branch, download included, ends here and sets the flag, so Window_Closing does
			// not override the user's choice.
			this._userData.UncheckGroup();
			this._fClosedCorrectly = true;
		}

		private void OkayButton_Click(object sender, RoutedEventArgs e)
		{
			int selectedValue = (int)this.comboBox.SelectedValue;
			this.SetNotificationMethod(selectedValue);
			this.Close();
		}

		#region Events
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Any close that did not come through OK falls back to NotifyNextRun, which means 0
			// days.
			if (!this._fClosedCorrectly) {
				this.SetNotificationMethod(NotifyNextRun);
			}
		}
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			bool gainedFocus = this.Activate();
		}
		#endregion
		private void StartDownloadOnDispatcher() => this.StartDownload();
	}
}
