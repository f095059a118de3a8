namespace Seldevel.Controller
{
	using IxdaRex;
	using Remoting;
	using Seldevel.ExceptionManagement;
	using Seldevel.Licensing;
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// The grid columns the web interface reads from its connection.
	/// </summary>
	public partial class ServerConnection
	{
		/// <summary>
		/// The columns of a target's hop grid (the web interface's copy), built as the e-mail
		/// screenshots build theirs, with the engine's host statistics.
		/// </summary>
		public ActivityStack TargetColumnDefs => ColumnDefs(ConnectionSet.pathHandle);

		/// <summary>
		/// The columns of a summary's grid.
		/// </summary>
		public ActivityStack SummaryColumnDefs => ColumnDefs(ConnectionSet.userData);

		ActivityStack ColumnDefs(ConnectionSet grid)
		{
			var statDefs = new ActivityDictionary(PingServer.GetAllHostStatDefs().GetAwaiter().GetResult());
			return FormQueue.ReduceMethod(grid, License.EffectiveMode, PingServer.IsMagnetoEnabledAsync().GetAwaiter().GetResult(), statDefs);
		}
	}
}
