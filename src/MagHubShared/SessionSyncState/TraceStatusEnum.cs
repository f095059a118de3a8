/*
 * Declares a contract of five settable long last-seen IDs and two byte enums. Session data kinds
 * run from 2 for Route to 6 for ExceptionBundle, so 0 and 1 match no member, and trace states run
 * from 0 for Running to 2 for AdminPause.
 */
namespace MagHubShared.SessionSyncState
{
    public interface ISessionSyncState
    {
        long LastHostUpdateID { get; set; }
        long LastRouteID { get; set; }
        long LastSampleSetID { get; set; }
        long LastCommentUpdateID { get; set; }
        long LastExceptionBundleID { get; set; }
    }

    public enum SessionDataType : byte
    {
        Route = 2,
        SampleSet,
        Host,
        CommentUpdate,
        ExceptionBundle,
    }

    public enum TraceStatusEnum : byte
    {
        Running,
        Paused,
        AdminPause
    }
}
