/*
 * Loads a UI description from XML into a MetaUITree and converts it to a WPFMetaTree, whose
 * factory maps each ControlType to a WPF control class. The WPF tree owns a JavaScript engine: the
 * description's scripts run first, controls call named functions through InvokeScript, and the
 * settings, tree and root are published as script globals once the controls exist. Alignment
 * groups are kept per tree by name. The same source also declares the control type list and
 * handler delegates, a session state list, and numbered remoting contracts for aggregated
 * measurement points, collector state, configuration lists and session metadata.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace WpfMetaUI {
	public static class WpfMetaHelper {
		public static WPFMetaTree GetMetaTreeFromFile (string file, MetaUI.MetaSettings settings) {
			// The file is opened read-only, and the stream is closed once the tree has been built.
			using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read)) {
				return GetMetaTreeFromStream(stream, settings);
			}
		}

		public static WPFMetaTree GetMetaTreeFromString (string xml, MetaUI.MetaSettings settings) {
			var meta = MetaUI.SerializerHelper.XmlDeserializeFromString<MetaUI.MetaUITree>(xml);
			return WPFMetaTree.BuildTree(meta, settings);
		}

		public static WPFMetaTree GetMetaTreeFromStream (Stream steam, MetaUI.MetaSettings settings) {
			// Create an instance of the XmlSerializer class;
			// specify the type of object to be deserialized.
			XmlSerializer serializer = new XmlSerializer(typeof(MetaUI.MetaUITree));

			// DTDs are ignored and no resolver is set, so the document cannot pull in external
			// entities or DTDs.
			var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
			using(var reader = XmlReader.Create(steam, readerSettings)) {
				return WPFMetaTree.BuildTree((MetaUI.MetaUITree)serializer.Deserialize(reader), settings);
			}
		}

		public static T GetChildOfType<T> (DependencyObject depObj) where T : DependencyObject {
			if (depObj == null) return null;

			// Searches depth first in child order, testing each child before its descendants. It
			// returns the first match, or null when there is none or the input is null.
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
			{
				var child = VisualTreeHelper.GetChild(depObj, i);

				var result = child as T ?? GetChildOfType<T>(child);
				if (result != null) return result;
			}
			return null;
		}
	}
	
	public class WPFMetaTree : MetaUI.MetaUITree {
		public Grid RootPanel;

		/// <summary>
		/// The engine is constructed with the open-file and folder-browser dialog types passed in.
		/// </summary>
		public IxdaRex.JavaScriptEngine JSEngine;

		/// <summary>
		/// Maps each group name to one AlignmentGroup for this tree.
		/// </summary>
		public Dictionary<string, AlignmentGroup> _alignGroups;

		public WPFMetaTree () {
			this._alignGroups = new Dictionary<string, AlignmentGroup>();
			this.JSEngine = new IxdaRex.JavaScriptEngine(null, new Type[]{typeof(Microsoft.Win32.OpenFileDialog), typeof(System.Windows.Forms.FolderBrowserDialog)}, false);
		}

		public WPFMetaControl WPFRoot {
			get
			{
				return this.Root as WPFMetaControl;
			}
		}

		public AlignmentGroup GetAlignGroup (string groupName) {
			AlignmentGroup group;
			// A group is created on first request, so the same name yields the same instance.
			// Lookups use the dictionary's default comparer and are case-sensitive.
			if(!this._alignGroups.TryGetValue(groupName, out group)) {
				group = new AlignmentGroup();
				this._alignGroups.Add(groupName, group);
			}
			return group;
		}

		public override void SetJavascriptValue (string name, object value) {
			JSEngine.SetValue(name, value);
		}

		public override void ExecuteScript (string script) {
			JSEngine.Execute(script);
		}

		public override void InvokeScript (MetaUI.MetaControl meta, string function, object arg = null) {
			// With a control, the script function receives the control first and then the
			// argument. Without one, it receives only the argument.
			if (meta == null) {
				JSEngine.Invoke(function, new object[]{arg});
			}
			else {
				JSEngine.Invoke(function, new object[]{meta, arg});
			}
		}

		public void GenerateControls (Grid rootGrid) {
			ResetOffset();
			this.RootPanel = rootGrid;
			// The description's scripts run before any control is generated, so their functions
			// are defined before controls can call them.
			foreach(var script in this.Javascripts)
			{
				ExecuteScript(script);
			}
			// Two passes run: the first creates every element, then offsets are reset and the
			// second pass repositions each one through ResetLayout using the sizes measured in the
			// first.
			this.WPFRoot.GenerateBranch();
			ResetOffset();
			this.WPFRoot.GenerateBranch();
			// The globals are published after generation and before OnLoadComplete.
			SetJavascriptValue("Settings", this.Settings.Root);
			SetJavascriptValue("tree", this);
			SetJavascriptValue("root", this.Root);
			OnLoadComplete();
		}

		public static WPFMetaTree BuildTree (MetaUI.MetaUITree tree, MetaUI.MetaSettings settings) {
			var metaTree = new WPFMetaTree();
			// This is a static assignment, so it sets the factory for every MetaUITree in the
			// process. It happens before the root is copied and the settings are initialized.
			MetaUI.MetaUITree.CreateControl = CreateWpfMetaControl;
			metaTree.ValidationList = tree.ValidationList;
			metaTree.JSFile = tree.JSFile;
			metaTree.Root = tree.Root.Copy();
			metaTree.InitSettings(settings);
			return metaTree;
		}

		public static MetaUI.MetaControl CreateWpfMetaControl (MetaUI.ControlType type) {
			switch(type) {
				case MetaUI.ControlType.None:
					return new HiddenMetaControl();
				case MetaUI.ControlType.Checkbox:
				case MetaUI.ControlType.RadioButton:
					return new ToggleMetaControl();
				case MetaUI.ControlType.Navigation:
					return new NavMetaControl();
				case MetaUI.ControlType.NavigationItem:
					return new NavItemMetaControl();
				case MetaUI.ControlType.Combobox:
				case MetaUI.ControlType.ComboboxEdit:
					return new ComboMetaControl();
				case MetaUI.ControlType.Slider:
					return new SliderMetaControl();
				case MetaUI.ControlType.ControlGroup:
					return new ControlGroupMetaControl();
				case MetaUI.ControlType.TextBox:
				case MetaUI.ControlType.TextArea:
					return new TextBoxMetaControl();
				case MetaUI.ControlType.LiteHtml:
					return new LiteHtmlMetaControl();
				// ControlType values without a case here, such as TimeSpanTextBox, Button, Label,
				// Hyperlink and Spinner, become GeneralMetaControl.
				default:
					return new GeneralMetaControl();
			}
		}

		private void InitEngine (Jint.Options cfg) {
			// Enables CLR access in the engine options with an empty assembly list.
			cfg.AllowClr(new System.Reflection.Assembly[0]);
		}

		public override void OnLoadComplete () {
			// The NavigationItem returned by GetControlByType is selected before the base
			// completion runs, so navigation opens on a page.
			var item = this.Root.GetControlByType(MetaUI.ControlType.NavigationItem);
			if(item != null)
			{
				((NavItemMetaControl)item).IsSelected = true;
			}
			base.OnLoadComplete();
		}
	}
} // ns
namespace MetaUI {
	public enum ControlType {
		/// <summary>
		/// None is the enum's default value and is created as a HiddenMetaControl.
		/// </summary>
		None,
		TextBox,
		TimeSpanTextBox,
		Combobox,
		ComboboxEdit,
		Checkbox,
		RadioButton,
		Button,
		ControlGroup,
		Label,
		Hyperlink,
		TextArea,
		Spinner,
		Slider,
		Navigation,
		NavigationItem,
		LiteHtml,
	}

	/// <summary>
	/// Factory signature that MetaUITree.CreateControl holds; CreateWpfMetaControl matches it.
	/// </summary>
	public delegate MetaControl CreateControlHandler(ControlType type);

	public delegate MetaUITree CreateTreeHandler(MetaUITree metaTree, MetaSettings settings);

	public delegate void MetaAddedHandler(MetaControl meta);

	public delegate void MetaChangedHandler(MetaControl meta);

	public delegate void MetaRemovedHandler(MetaControl meta);

	public delegate void NavigationChangedHandler(MetaControl meta);

	public delegate void OpenControlMenuDelegate(MetaControl meta);
}

namespace IxdaRex
{
    /// <summary>
    /// A function delegate with three input arguments and a fourth passed by reference.
    /// </summary>
    internal delegate TResult RefFunc<T1, T2, T3, TRef, TResult>(T1 arg1, T2 arg2, T3 arg3, ref TRef arg4);
   internal sealed class ViewServiceHolder
   {
       /// <summary>
       /// Static slot holding one ViewService for the whole process.
       /// </summary>
       internal static ViewService Service;
   }
}
namespace IxdaRex.WPF.SessionManagement
{
	public enum SessionState
	{
		Active,
		Pause,
		Archived,
		/// <summary>
		/// The Description attribute gives WillDelete the display text "Will Delete".
		/// </summary>
		[System.ComponentModel.Description("Will Delete")]
		WillDelete
	}
}

namespace Seldevel.Remote {
	/// <summary>
	/// The Contract and Member attributes number the interface and its members 1 to 9. The get-only
	/// members carry no Member number.
	/// </summary>
	[Remoting.Contract(1)]

	public interface IAggregateDataPoint {
		[Remoting.Member(1)]
		long Period
		{
			get;
			set;
		}

		bool FirstIsNotParticipating
		{
			get;
		}

		float LostPacketPc
		{
			get;
		}

		bool HasData
		{
			get;
		}

		[Remoting.Member(2)]
		bool IsStartTrace
		{
			get;
			set;
		}

		[Remoting.Member(3)]
		int UnitNumber
		{
			get;
			set;
		}

		[Remoting.Member(4)]
		float FirstLatency
		{
			get;
			set;
		}

		[Remoting.Member(5)]
		float AverageLatency
		{
			get;
			set;
		}

		[Remoting.Member(6)]
		short LatencyCount
		{
			get;
			set;
		}

		[Remoting.Member(7)]
		bool HasNotParticipating
		{
			get;
			set;
		}

		[Remoting.Member(8)]
		short LostPacketCount
		{
			get;
			set;
		}

		[Remoting.Member(9)]
		float Jitter
		{
			get;
			set;
		}
	}

	[Remoting.Contract(1)]

	public interface IAggregateDataPointCollections {

		[Remoting.Member(1)]
		List< IAggregateDataPoints> Collections
		{
			get;
			set;
		}
	}
	[Remoting.Contract(1)]

	public interface IAggregateDataPoints {

		[Remoting.Member(1)]
		TimeSpan PlotPeriod
		{
			get;
			set;
		}

		/// <summary>
		/// Points are kept sorted by their int key.
		/// </summary>
		[Remoting.Member(2)]
		SortedList< int, IAggregateDataPoint> Points
		{
			get;
			set;
		}
	}
	[Remoting.Contract(1)]

	public interface ICollectorState {

		[Remoting.Member(1)]
		Seldevel.Controller.CollectorStatus Status
		{
			get;
			set;
		}

		[Remoting.Member(2)]
		DateTime StoppedAt
		{
			get;
			set;
		}

		[Remoting.Member(3)]
		DateTime StartedAt
		{
			get;
			set;
		}

		[Remoting.Member(4)]
		bool RequiresImportToStart
		{
			get;
			set;
		}
	}
	[Remoting.Contract(1)]

	public interface IConfigurationList {

		[Remoting.Member(1)]
		string[] Names
		{
			get;
			set;
		}

		[Remoting.Member(2)]
		string[] IDs
		{
			get;
			set;
		}
	}
	[Remoting.Contract(1)]

	public interface ISessionMetaData {

		/// <summary>
		/// Alias, DisplayName and DisplayDate are get-only and carry no Member number, unlike the
		/// numbered members below.
		/// </summary>
		string Alias
		{
			get;
		}

		string DisplayName
		{
			get;
		}

		string DisplayDate
		{
			get;
		}

		[Remoting.Member(1)]
		string SessionID
		{
			get;
			set;
		}

		[Remoting.Member(2)]
		DateTime StartTime
		{
			get;
			set;
		}

		[Remoting.Member(3)]
		DateTime EndTime
		{
			get;
			set;
		}

		[Remoting.Member(4)]
		string TargetDescription
		{
			get;
			set;
		}

		[Remoting.Member(5)]
		IPAddress TargetIP
		{
			get;
			set;
		}

		[Remoting.Member(6)]
		SessionPersistenceMode PersistenceMode
		{
			get;
			set;
		}

		[Remoting.Member(7)]
		int AdHocLoadCycles
		{
			get;
			set;
		}

		[Remoting.Member(8)]
		int SampleCount
		{
			get;
			set;
		}
	}
}
