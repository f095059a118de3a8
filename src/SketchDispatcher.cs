/*
 * Declares a CollectorFactory delegate, and static slots for host stat definitions, a polygon, the
 * main window and collector-related objects.
 */
namespace IxdaRex
{
	internal sealed class BuilderConverterDeviceStream
	{
		internal static Seldevel.Model.IHostStatDef[] Value;
	}

	internal sealed class ControlList
	{
		internal static System.Windows.Shapes.Polygon Value;
	}

	internal sealed class ControlSerializer
	{
		internal static IxdaRex.WPF.MainWindow Value;
	}

	internal sealed class ConnectionAttributeDeviceStream
	{
		internal static VectorService Value;
	}

	internal sealed class ConnectionFactoryDeviceStream
	{
		internal static TreeNodeType Value;
	}

	internal sealed class ConnectionQueue
	{
		internal static DriveLoader Value;
	}

	internal sealed class ConnectionType
	{
		internal static ConditionAttribute Value;
	}

	/// <summary>
	/// Builds a ConditionAttribute from a target's description, IP and hostname, a config ID, a
	/// trace interval, session and hub IDs, a collector mode, magneto and sentinel IDs and an
	/// autoStart flag; its return type matches that of ConnectionType.Value.
	/// </summary>
	public delegate ConditionAttribute CollectorFactory(string targetDescription, System.Net.IPAddress targetIP, string targetHostname, string configID, System.TimeSpan traceInterval, string newSessionID, long hubSessionID, Seldevel.Controller.CollectorMode mode, string magnetoID, string sentinelID, long hubSentinelID, bool autoStart);
}
