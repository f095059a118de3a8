/*
 * Declares a contract exposing a read-only long ObjectID, and byte-sized sentinel message kinds
 * numbered 7 for BatchUpdate through 10 for LndData.
 */
namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    public interface ISentinelMessageIncrementingData
    {
        long ObjectID { get; }
    }

    public enum SentinelMessageType : byte
    {
        BatchUpdate = 7,
        CreateNewSessionResult,
        LndRequestAccepted,
        LndData,
    }
}
