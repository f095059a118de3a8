namespace Seldevel.Model
{
	/// <summary>
	/// One host of a summary: which collector traces it and its id there.
	/// </summary>
	public interface ISummaryHost
	{
		string CollectorID { get; }
		int HostID { get; }
	}
}
