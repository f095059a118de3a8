using Remoting;
using IxdaRex;

namespace Seldevel.Model
{
	/// <summary>
	/// The statistics of every host of a route over a time range; RouteHosts holds the route's
	/// host ids by hop.
	/// </summary>
	[Contract(1)]
	public interface IRouteHostStats
	{
		[Member(1)]
		IRouteHostStat[] Stats { get; set; }
		[Member(2)]
		int[] RouteHosts { get; set; }
		void SetStatDefs(ActivityDictionary statDefs);
	}
}
