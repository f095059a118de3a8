using Seldevel.Licensing;

namespace IxdaRex
{
    /// <summary>
    /// A session database that reads a stored session's samples for a P++ file (QueueEventArgs.SavePP2).
    /// </summary>
    public interface SessionExportReader
    {
        SessionExport UnregisterFactory(string sessionID, SearchOptions options, ILicense license);
    }
}
