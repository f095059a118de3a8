namespace Seldevel.Model
{
	/// <summary>
	/// A collector stored a new route: the host ids of its hops.
	/// </summary>
	[Remoting.Contract(1)]
	public interface IRouteChangeEventArgs
	{
		[Remoting.Member(1)]
		string CollectionID { get; set; }
		[Remoting.Member(2)]
		int[] HostIDs { get; set; }
	}
}
