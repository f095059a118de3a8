using IxdaRex;

namespace Seldevel.Model
{
	/// <summary>
	/// The statistics of every host of a route over a time range; RouteHosts holds the route's
	/// host ids by hop.
	/// </summary>
	public interface IRouteHostStats
	{
		IRouteHostStat[] Stats { get; set; }
		int[] RouteHosts { get; set; }
		void SetStatDefs(ActivityDictionary statDefs);
	}
}
