namespace Seldevel.Model
{
	/// <summary>
	/// Notice that a summary changed for one host of one collector.
	/// </summary>
	[Remoting.Contract(1)]
	public interface ISummaryChangedEventArgs
	{
		[Remoting.Member(1)]
		SummaryChangeType ChangeType { get; set; }
		[Remoting.Member(2)]
		int HostID { get; set; }
		[Remoting.Member(3)]
		string CollectorID { get; set; }
		[Remoting.Member(4)]
		string SummaryGuid { get; set; }
	}
}
