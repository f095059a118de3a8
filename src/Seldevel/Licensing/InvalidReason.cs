namespace Seldevel.Licensing
{
	using Remoting;

	/// <summary>
	/// Why a key or licence is not valid. None means nothing is known against it; NotVerified
	/// means the key has the right form but only the licence server can vouch for it.
	/// </summary>
	[Contract ( 1 )]
	public enum InvalidReason
	{
		None,
		InvalidKeyString,
		WrongProduct,
		NotVerified,
		Rejected,
		Expired
	}
}
