namespace IxdaRex.WPF.LegacyMigrations
{
    /// <summary>
    /// One line of the migration report: what was done, or what needs a look.
    /// </summary>
    public class MigrationNote
    {
        public MigrationNote(MigrationNoteType noteType, string message)
        {
            NoteType = noteType;
            Message = message;
        }

        public MigrationNoteType NoteType { get; private set; }

        public string Message { get; private set; }
    }
}
