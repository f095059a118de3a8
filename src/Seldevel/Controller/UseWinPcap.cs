/*
 * Whether to use WinPcap: never, if available, or always; Never is zero.
 */
namespace Seldevel.Controller
{
	public enum UseWinPcap
	{
		Never,
		IfAvailable,
		Always
	}
}
