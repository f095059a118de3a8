namespace Seldevel.Model
{
	public interface IHostNameResolutionArgs
	{
		string CollectorID { get; set; }
		int HostID { get; set; }
		string AliasName { get; set; }
		string HostName { get; set; }
	}
}
