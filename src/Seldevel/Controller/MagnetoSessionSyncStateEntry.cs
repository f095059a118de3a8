/*
 * Plain data holder pairing a session sync state with its string unique ID, sentinel ID and
 * session ID.
 */
namespace Seldevel.Controller
{
    using MagHubShared.SessionSyncState;

    public class MagnetoSessionSyncStateEntry
    {
        public MagnetoSessionSyncStateEntry()
        {
        }

        public string MagnetoUniqueID { get; set; }
        public long SentinelID { get; set; }
        public long SessionID { get; set; }
        public MagnetoSessionSyncState SessionSyncState { get; set; }
    }
}
