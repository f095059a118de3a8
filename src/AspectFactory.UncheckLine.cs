namespace IxdaRex
{
	public partial class AspectFactory
	{
		/// <summary>
		/// Stores a collector's whole session (its row, hosts, routes, sample sets and comments),
		/// as after loading a session file.
		/// </summary>
		public void UncheckLine(ConditionAttribute collector)
		{
			collector.SortActivity?.IncreaseActivity(collector.Entities, collector.Hosts, null);
		}
	}
}
