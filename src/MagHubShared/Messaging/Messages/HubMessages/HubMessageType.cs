/*
 * Byte-sized hub message kinds numbered 1 through 7 in the order they are declared; a zero byte
 * matches no member.
 */
namespace MagHubShared.Messaging.Messages.HubMessages
{
    public enum HubMessageType : byte
    {
        OnlineStatusChange = 1,
        SessionDeleted,
        SentinelDeleted,
        NotificationAboutOfflineSentinel,
        CreateNewSession,
        SessionSyncCompleted,
        AdminSessionAppropriation
    }
}
