namespace Seldevel.Model
{
	/// <summary>
	/// A collector stored a new route: the host ids of its hops.
	/// </summary>
	public interface IRouteChangeEventArgs
	{
		string CollectionID { get; set; }
		int[] HostIDs { get; set; }
	}
}
