using System.Net;

namespace Seldevel.Model
{
	/// <summary>
	/// A host seen on a route (router or target), as readers see it.
	/// </summary>
	[Remoting.Contract(1)]
	public interface IHost
	{
		[Remoting.Member(1)]
		int HostID { get; set; }
		[Remoting.Member(2)]
		int DbID { get; set; }
		[Remoting.Member(3)]
		string HostName { get; set; }
		[Remoting.Member(4)]
		string AliasName { get; set; }
		string PreferredName { get; }
		[Remoting.Member(5)]
		IPAddress IPAddress { get; set; }
		[Remoting.Member(6)]
		long UpdateNumber { get; set; }
		bool IsEmpty();
	}
}
