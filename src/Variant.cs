/*
 * Declares async contracts for pinging and for host-name lookup, both disposable, and P/Invoke
 * bindings for the Windows functions that read the extended TCP and UDP tables, with their
 * table-class enums. The rest is an int pair struct and static slots for a script engine, a
 * cancellation source and tasks.
 */
namespace IxdaRex
{
	internal sealed class NetworkManager
	{
		internal static System.Func<System.Exception, string> Value;
	}

	public interface IPinger : System.IDisposable
	{
		/// <summary>
		/// ttl and size are bytes, so each ranges from 0 to 255; the cancellationToken lets a
		/// caller abandon the wait.
		/// </summary>
		System.Threading.Tasks.Task<ControlFactory> PingAsync(System.Net.IPAddress source, System.Net.IPAddress target, byte ttl, byte size, int timeout, byte[] data, System.Threading.CancellationToken cancellationToken);
	}

	public interface IHostNameResolver : System.IDisposable
	{
		System.Threading.Tasks.Task<string> ResolveAsync(System.Net.IPAddress address);
		/// <summary>
		/// The same lookup comes in a Task-based form and a blocking form.
		/// </summary>
		string Resolve(System.Net.IPAddress address);
	}

	internal sealed class FormTreeDeviceStream
	{
		internal static Jint.Engine Value;
	}

	public static class NativeMethods
	{
		/// <summary>
		/// SetLastError = true keeps the Win32 error, so Marshal.GetLastWin32Error can read it
		/// after the call; the function returns a Win32 status code, which is zero on success.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("iphlpapi.dll", EntryPoint = "GetExtendedTcpTable", SetLastError = true)]
		public static extern int GetExtendedTcpTable(byte[] tcpTable, out int size, bool order, int addressFamily, NativeMethods.TcpTableClass tableClass, int reserved);

		[System.Runtime.InteropServices.DllImport("iphlpapi.dll", EntryPoint = "GetExtendedUdpTable", SetLastError = true)]
		public static extern int GetExtendedUdpTable(byte[] udpTable, out int size, bool order, int addressFamily, NativeMethods.UdpTableClass tableClass, int reserved);

		/// <summary>
		/// The values follow the order of the Win32 UDP_TABLE_CLASS enumeration, so renumbering
		/// them would request a different table.
		/// </summary>
		public enum UdpTableClass
		{
			UdpTableBasic = 0,
			UdpTableOwnerPid = 1,
			UdpTableOwnerModule = 2,
		}

		/// <summary>
		/// The values follow the order of the Win32 TCP_TABLE_CLASS enumeration, 0 through 8, and
		/// must keep those numbers.
		/// </summary>
		public enum TcpTableClass
		{
			TcpTableBasicListener = 0,
			TcpTableBasicConnections = 1,
			TcpTableBasicAll = 2,
			TcpTableOwnerPidListener = 3,
			TcpTableOwnerPidConnections = 4,
			TcpTableOwnerPidAll = 5,
			TcpTableOwnerModuleListener = 6,
			TcpTableOwnerModuleConnections = 7,
			TcpTableOwnerModuleAll = 8,
		}
	}

	/// <summary>
	/// default(IntPair) has both fields set to zero.
	/// </summary>
	public struct IntPair
	{
		public int First;
		public int Second;
	}

	internal sealed class NodeFactory
	{
		/// <summary>
		/// A CancellationTokenSource is IDisposable, and once it has been cancelled it stays
		/// cancelled.
		/// </summary>
		internal static System.Threading.CancellationTokenSource Value;
	}

	internal sealed class MenuLayout
	{
		internal static System.Threading.Tasks.Task Value;
	}

	internal sealed class GroupLoaderDeviceStream
	{
		internal static System.Threading.Tasks.Task<System.Linq.ILookup<string, string>> Value;
	}

	internal sealed class NetworkEventArgs
	{
		internal static System.Func<System.DateTime, string> Value;
	}
}
