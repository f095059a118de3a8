namespace Seldevel.Model
{
	/// <summary>
	/// One host of a summary: which collector traces it and its id there.
	/// </summary>
	[Remoting.Contract(1)]
	public interface ISummaryHost
	{
		[Remoting.Member(1)]
		string CollectorID { get; set; }
		[Remoting.Member(2)]
		int HostID { get; set; }
	}
}
