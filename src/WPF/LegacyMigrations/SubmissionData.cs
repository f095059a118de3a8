/*
 * Groups the migration result, options and legacy settings that ClientDictionary serializes as one
 * JSON entry.
 */
using System.Collections.Generic;

namespace IxdaRex.WPF.LegacyMigrations
{
    internal class SubmissionData
    {
        public MigrationResult MigrationResult { get; set; }

        public IEnumerable<MigrationOption> MigrationOptions { get; set; }

        public IEnumerable<QueueAttribute> LegacySettings { get; set; }
    }
}
