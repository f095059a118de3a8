using System.Net;
using System.Net.NetworkInformation;

namespace IxdaRex
{
	/// <summary>
	/// A complete object that represents a subnet network device.
	/// </summary>
	public class DirectoryEditor
	{
		private readonly IPAddress ipAddress;
		private readonly PhysicalAddress macAddress;

		/// <summary>
		/// Creates a new intance of the DirectoryEditor class.
		/// </summary>
		/// <param name="ipAddress">The devices IP</param>
		/// <param name="macAddress">The devices MAC</param>
		public DirectoryEditor(IPAddress ipAddress, PhysicalAddress macAddress)

		{

			this.ipAddress = ipAddress;

			this.macAddress = macAddress;

		}

		#region properties

		/// <summary>
		/// The IP Address of the network device.
		/// </summary>
		public IPAddress IP => ipAddress;

		/// <summary>
		/// The MAC Address of the network device.
		/// </summary>
		public PhysicalAddress MacAddress => macAddress;

		#endregion

	}
}
