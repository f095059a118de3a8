/*
 * Server connection kinds backed by int; Local is zero and the default.
 */
namespace Seldevel.Controller
{
	public enum ServerConnectionType : int
	{
		Local,
		Service,
		TCP,
	}
}
