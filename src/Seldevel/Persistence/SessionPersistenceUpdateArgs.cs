/*
 * Carries a session identifier and an update kind as a settable data object behind
 * ISessionPersistenceUpdateArgs.
 */
using System;

namespace Seldevel.Persistence
{
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class SessionPersistenceUpdateArgs : ISessionPersistenceUpdateArgs
    {
        /// <summary>
        /// SessionID stays null until a caller assigns it.
        /// </summary>
        public SessionPersistenceUpdateArgs()
        {

        }

        public String SessionID { get; set; }
        public SessionPersistenceUpdateType UpdateType { get; set; }
    }
}
