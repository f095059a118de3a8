using System.Net;
using Remoting;

namespace Seldevel.Model
{
	/// <summary>
	/// A host seen on a route (router or target), as readers see it.
	/// </summary>
	[Contract(1)]
	public interface IHost
	{
		[Member(1)]
		int HostID { get; set; }
		[Member(2)]
		int DbID { get; set; }
		[Member(3)]
		string HostName { get; set; }
		[Member(4)]
		string AliasName { get; set; }
		string PreferredName { get; }
		/// <summary>The preferred name with the address, where the name is not the address.</summary>
		string FullDisplayName { get; }
		[Member(5)]
		IPAddress IPAddress { get; set; }
		[Member(6)]
		long UpdateNumber { get; set; }
		bool IsEmpty();
	}
}
