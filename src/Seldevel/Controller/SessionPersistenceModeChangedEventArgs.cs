/*
 * Carries a session's persistence mode before and after a change, as old and new values.
 */
using Seldevel.Controller;
using Seldevel.Persistence;

namespace Seldevel.Controller;

[Remoting.ConstructClass(Remoting.ConstructType.All)]
public class SessionPersistenceModeChangedEventArgs : ISessionPersistenceModeChangedEventArgs
{
	public SessionPersistenceMode OldMode { get; set; }

	public SessionPersistenceMode NewMode { get; set; }
}
