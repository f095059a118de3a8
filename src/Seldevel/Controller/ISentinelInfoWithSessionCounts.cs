namespace Seldevel.Controller
{
	using Remoting;

	// This class is created to provide additional information beyond what the ClientSentinelInfo class makes available
	[
		Contract ( 1 )
	]
	public interface ISentinelInfoWithSessionCounts
	{
		/// <summary>
		/// AllSessions and AssociatedSessions are separate counts for the same sentinel.
		/// </summary>
		[Member ( 1 )]
		int AllSessions { get; set; }

		[Member ( 2 )]
		int AssociatedSessions { get; set; }

		[Member ( 3 )]
		ClientSentinelInfo Info { get; set; }
	}
}
