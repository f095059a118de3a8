/*
 * Reports a collector's new configuration by its ID and display name.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public interface IConfigurationChangedArgs
	{
		[Member ( 1 )]
		string CollectorID { get; set; }

		[Member ( 2 )]
		string ConfigurationID { get; set; }

		[Member ( 3 )]
		string ConfigurationName { get; set; }
	}
}
