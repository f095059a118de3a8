namespace Seldevel.Licensing
{
	using Remoting;

	/// <summary>
	/// Values are those the licence server sends and the HTML templates compare.
	/// </summary>
	[Contract ( 1 )]
	public enum SubscriptionStatus
	{
		Terminated = 0,
		Active = 1,
		Cancelled = 2,
		Failed = 3,
		ExpiredNoServer = 4
	}
}
