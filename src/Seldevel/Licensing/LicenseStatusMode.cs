namespace Seldevel.Licensing
{
	using Remoting;

	/// <summary>
	/// Free, Standard and Professional carry the numbers the licence server sends as the edition
	/// and the HTML templates compare; modes are stored by name. Normal stands for the user's
	/// desired mode when a licence is applied.
	/// </summary>
	[Contract ( 1 )]
	public enum LicenseStatusMode
	{
		Unknown = 0,
		Standard = 1,
		Rejected = 2,
		Professional = 3,
		Normal = 4,
		Free = 100
	}
}
