/*
 * Reports a session persistence mode change, carrying both the old and new SessionPersistenceMode.
 */
namespace Seldevel.Controller
{
	using Remoting;
	using Persistence;

	[Contract ( 1 )]
	public interface ISessionPersistenceModeChangedEventArgs
	{
		[Member ( 1 )]
		SessionPersistenceMode OldMode { get; set; }

		[Member ( 2 )]
		SessionPersistenceMode NewMode { get; set; }
	}
}
