namespace Seldevel.Persistence
{
    public enum SessionPersistenceUpdateType
    {
        NewSessionPersisted,
        SessionDeleted
    }

    /// <summary>
    /// Which session was newly stored or deleted.
    /// </summary>
    public interface ISessionPersistenceUpdateArgs
    {
        string SessionID { get; set; }
        SessionPersistenceUpdateType UpdateType { get; set; }
    }
}
