namespace IxdaRex
{
    public partial class QueueEventArgs
    {
        /// <summary>
        /// True when the session database opened, so sessions are stored, listed and deleted.
        /// </summary>
        public bool IsPersistenceInitialized()
        {
            return sessionDatabase != null && sessionDatabase.ExtractAssembly;
        }
    }
}
