/*
 * A client-side configuration that owns a DisplaySettings bound back to itself; the parameterless
 * form starts with a fresh SharedConfiguration.
 */
namespace Seldevel.Settings
{
	public class ClientConfiguration : BaseConfiguration
	{
		[Setting]
		public DisplaySettings DisplaySettings { get; set; }

		public ClientConfiguration()
			: this(new SharedConfiguration())
		{
		}

		public ClientConfiguration(SharedConfiguration shared)
		{
			_shared = shared;
			DisplaySettings = new DisplaySettings(this);
		}
	}
}
