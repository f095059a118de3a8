namespace Seldevel.Model
{
	/// <summary>
	/// A route of a collector: its id and the host ids of hops 1 to the target.
	/// </summary>
	public interface IRoute
	{
		string CollectorID { get; }
		long RouteID { get; }
		int[] HostIDs { get; }
	}
}
