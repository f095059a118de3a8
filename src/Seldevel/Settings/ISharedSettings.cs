namespace Seldevel.Settings
{
	/// <summary>
	/// The part of a configuration that client and server share: its description and latency
	/// thresholds in milliseconds.
	/// </summary>
	public interface ISharedSettings
	{
		string Description { get; set; }

		int LatencyLevelWarn { get; set; }

		int LatencyLevelCritical { get; set; }
	}
}
