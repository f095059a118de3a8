/*
 * Declares IHtmlView, which shows HTML through a LiteHtmlSharp container alongside a script
 * engine, and a delegate that resolves script sources. The rest is static slots for a
 * property-changed callback, a remoting service, a MAC vendor reader, an expando object, a syntax
 * editor and AngleSharp DOM objects.
 */
namespace IxdaRex
{
	internal sealed class ConfigInvoker
	{
		/// <summary>
		/// WPF invokes a PropertyChangedCallback after the value of the dependency property it is
		/// registered on changes.
		/// </summary>
		internal static System.Windows.PropertyChangedCallback Value;
	}

	public interface IHtmlView
	{
		void LoadHtml(string html);
		ProcessProvider JSEngine
		{
			get;
		}

		LiteHtmlSharp.Container LiteHtmlContainer
		{
			get;
		}

		void Clear();
	}

	internal sealed class ConfigHelper
	{
		internal static Remoting.RemotableService Value;
	}

	internal sealed class ConfigQueue
	{
		internal static DockingPaneToken Value;
	}

	internal sealed class ConfigSerializerDeviceStream
	{
		internal static MacAddressVendorLookup.MacVendorBinaryReader Value;
	}

	internal sealed class ConfigStack
	{
		/// <summary>
		/// An ExpandoObject can gain or lose members at run time, and it implements
		/// IDictionary&lt;string, object&gt;.
		/// </summary>
		internal static System.Dynamic.ExpandoObject Value;
	}

	internal sealed class MemoryOptionsDeviceStream
	{
		internal static ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor Value;
	}

	internal sealed class GroupSite
	{
		internal static LiteHtmlSharp.Wpf.IResourceLoader Value;
	}

	/// <summary>
	/// Maps a script src URL string to another string.
	/// </summary>
	public delegate string ScriptSourceResolver(string scriptSrcUrl);

	internal sealed class MenuItemEventArgs
	{
		internal static AngleSharp.Html.Dom.IHtmlTextAreaElement Value;
	}

	internal sealed class Database
	{
		internal static AngleSharp.Dom.Events.Event Value;
	}
}
