/*
 * Reports one device found by a sentinel's LND scan: IP, MAC address and vendor, response latency,
 * hostname, discovery protocols and descriptions.
 */
namespace Seldevel.Controller
{
	using Common;
	using Model;
	using Persistence;
	using Remoting;
	using Settings;


	[Contract ( 1 )]
	public interface ISentinelLndDeviceDataArgs
	{
		[Member ( 1 )]
		long SentinelID { get; set; }
		/// <summary>
		/// IP is carried as a string, not an IPAddress.
		/// </summary>
		[Member ( 2 )]
		string IP { get; set; }
		[Member ( 3 )]
		string MacVendorInfo { get; set; }
		[Member ( 4 )]
		string MacAddress { get; set; }
		[Member ( 5 )]
		float ResponseLatency { get; set; }
		[Member ( 6 )]
		string[] DiscoveryProtocols { get; set; }
		[Member ( 7 )]
		string[] Descriptions { get; set; }
		[Member ( 8 )]
		string Hostname { get; set; }
	}
}
