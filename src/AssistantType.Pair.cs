namespace IxdaRex
{
    /// <summary>
    /// Two lists of file names that move together: the settings files and the database files.
    /// </summary>
    public class AssistantType<TSettings, TDB>
    {
        public AssistantType(TSettings settings, TDB db)
        {
            Settings = settings;
            DB = db;
        }

        public TSettings Settings { get; }

        public TDB DB { get; }
    }
}
