/*
 * Adds no members; it behaves exactly as ClientSettings does.
 */
namespace Seldevel.Settings
{
	public class WindowsClientSettings : ClientSettings
	{
	}
}
