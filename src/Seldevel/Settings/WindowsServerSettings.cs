/*
 * Adds no members; it behaves exactly as ServerSettings does.
 */
namespace Seldevel.Settings
{
	public class WindowsServerSettings : ServerSettings
	{
	}
}
