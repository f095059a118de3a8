namespace Seldevel.Model
{
	/// <summary>
	/// Notice that a summary changed for one host of one collector.
	/// </summary>
	public interface ISummaryChangedEventArgs
	{
		SummaryChangeType ChangeType { get; set; }
		int HostID { get; set; }
		string CollectorID { get; set; }
		string SummaryGuid { get; set; }
	}
}
