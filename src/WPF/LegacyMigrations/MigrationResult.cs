using System;
using System.Collections.Generic;

namespace IxdaRex.WPF.LegacyMigrations
{
    /// <summary>
    /// What a legacy migration did: the parts it performed and, per part, its notes and the
    /// exceptions it caught.
    /// </summary>
    public class MigrationResult
    {
        public Dictionary<MigrationOption, List<MigrationNote>> MigrationNotes { get; set; } = new Dictionary<MigrationOption, List<MigrationNote>>();

        public Dictionary<MigrationOption, List<Exception>> MigrationExceptions { get; set; } = new Dictionary<MigrationOption, List<Exception>>();

        public List<MigrationOption> MigrationOptionsPerformed { get; set; } = new List<MigrationOption>();

        public void AddMigrationNote(MigrationOption option, MigrationNoteType noteType, string message)
        {
            List<MigrationNote> notes;
            if (!MigrationNotes.TryGetValue(option, out notes))
                MigrationNotes[option] = notes = new List<MigrationNote>();
            notes.Add(new MigrationNote(noteType, message));
        }

        public void AddMigrationException(MigrationOption option, Exception exception)
        {
            List<Exception> exceptions;
            if (!MigrationExceptions.TryGetValue(option, out exceptions))
                MigrationExceptions[option] = exceptions = new List<Exception>();
            exceptions.Add(exception);
        }
    }
}
