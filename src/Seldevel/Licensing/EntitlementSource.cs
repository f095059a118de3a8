/*
 * Where a license entitlement came from; None is zero and the default.
 */
namespace Seldevel.Licensing
{
	using Remoting;

	[Contract ( 1 )]
	public enum EntitlementSource
	{
		None,
		Bundle,
		KeyCode,
		Trial
	}
}
