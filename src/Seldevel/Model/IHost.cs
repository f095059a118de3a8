using System.Net;

namespace Seldevel.Model
{
	/// <summary>
	/// A host seen on a route (router or target), as readers see it.
	/// </summary>
	public interface IHost
	{
		int HostID { get; }
		int DbID { get; }
		string HostName { get; }
		string AliasName { get; }
		string PreferredName { get; }
		IPAddress IPAddress { get; }
		long UpdateNumber { get; }
		bool IsEmpty();
	}
}
