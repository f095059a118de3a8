namespace Seldevel.Persistence
{
    /// <summary>
    /// How a squad's session is restored when the squad opens; stored as its number.
    /// </summary>
    public enum CollectorRunningState
    {
        Running,
        Paused,
        AdminPaused
    }
}
