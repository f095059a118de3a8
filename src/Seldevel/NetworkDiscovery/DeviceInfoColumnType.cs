namespace Seldevel.NetworkDiscovery
{
	/// <summary>
	/// The columns of the discovered-device table (ProjectContext.ReducePlugin); any other value sorts by IP.
	/// </summary>
	public enum DeviceInfoColumnType
	{
		IP,
		Hostname,
		MacAddr,
		MacVender,
		PingLatency,
		Protocols,
		Descriptions
	}
}
