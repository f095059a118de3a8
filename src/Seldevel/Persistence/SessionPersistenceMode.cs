namespace Seldevel.Persistence
{
    /// <summary>
    /// How a session is kept in the session database; stored there as its number.
    /// </summary>
    public enum SessionPersistenceMode
    {
        AdHoc,
        PersistLocally,
        ExclusiveNew,
        AppendExisting
    }
}
