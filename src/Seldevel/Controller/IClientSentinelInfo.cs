namespace Seldevel.Controller
{
	using Remoting;

	// This class is created to make it possible to get a list of all client sentinels without knowing anything about intereprocess
	// wrinkles like stubs and entities and all that.
	[
		Contract ( 1 )
	]
	public interface IClientSentinelInfo
	{
		/// <summary>
		/// Member numbers fix the wire layout; keep them when adding fields.
		/// </summary>
		[Member ( 1 )]
		string Name { get; set; }

		/// <summary>
		/// Numeric ID, separate from the string UniqueID below.
		/// </summary>
		[Member ( 2 )]
		long ID { get; set; }

		[Member ( 3 )]
		string UniqueID { get; set; }

		[Member ( 4 )]
		bool IsOnline { get; set; }

		[Member ( 5 )]
		string SecurityKey { get; set; }
	}
}
