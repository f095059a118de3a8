/*
 * Keeps assorted process-wide references in static Value fields, one per sealed holder class. They
 * cover an exception, a collector and its session data, a dispatcher timer, a page and lists. The
 * file also declares callback delegates for host filtering, notification and running an action.
 */
namespace IxdaRex
{
	internal sealed class ClientQueue
	{
		internal static System.Exception Value;
	}

	internal sealed class MenuTable
	{
		internal static Seldevel.Controller.ICollector Value;
	}

	internal sealed class CommandAttributeDeviceStream
	{
		internal static Seldevel.Controller.ICollectorSessionData[] Value;
	}

	/// <summary>
	/// Gives a yes-or-no answer for one host paired with one collector ID string.
	/// </summary>
	public delegate bool HostCollectorFilter(Seldevel.Model.IHost host, string collectorID);

	public delegate void NotifyHandler();

	public delegate void ActionRunner(System.Action action);

	internal sealed class ConditionLoader
	{
		internal static System.Collections.Generic.IEnumerable<AssistantDictionary> Value;
	}

	internal sealed class ConditionTypeDeviceStream
	{
		internal static GroupHelper Value;
	}

	internal sealed class DatabaseLoaderDeviceStream
	{
		internal static QueueAttribute Value;
	}

	internal sealed class BitmapConverter
	{
		/// <summary>
		/// A DispatcherTimer raises Tick on the thread of the dispatcher it was created on, so its
		/// handlers can touch that thread's WPF objects.
		/// </summary>
		internal static System.Windows.Threading.DispatcherTimer Value;
	}

	internal sealed class BitmapList
	{
		internal static IxdaRex.WPF.AlertScriptedPage Value;
	}

	internal sealed class MenuItemInvoker
	{
		internal static System.Collections.Generic.List<string> Value;
	}

	internal sealed class GroupOptions
	{
		internal static System.Collections.IList Value;
	}
}
