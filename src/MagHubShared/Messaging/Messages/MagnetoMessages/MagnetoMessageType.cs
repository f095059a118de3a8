/*
 * Declares two contracts with a settable long ID, one for a sentinel and one for a session. It
 * also declares the byte-sized Magneto message kinds, numbered 1 for CreateNewSession through 11
 * for RegisteredSessions, with each member one higher than the one before.
 */
namespace MagHubShared.Messaging.Messages.MagnetoMessages
{
    public interface IMagnetoMessageForSentinel
    {
        long SentinelID { get; set; }
    }

    public interface IMagnetoMessageForSession
    {
        long SessionID { get; set; }
    }

    public enum MagnetoMessageType : byte
    {
        CreateNewSession = 1,
        Start,
        Pause,
        Close,
        SetTraceInterval,
        SetSettings,
        SyncSessionRequest,
        LndRequest,
        LndStop,
        SessionSyncAck,
        RegisteredSessions
    }
}
