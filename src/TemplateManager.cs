/*
 * Reads template rows, made up of a numeric ID, IP, DNS name, description, host ID and update
 * number, and exposes a typed parameter for each column.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public class TemplateManager : DialogOptions
    {
        public SqliteParameter IDParam { get; set; }
        public SqliteParameter IPParam { get; set; }
        public SqliteParameter DNSParam { get; set; }
        public SqliteParameter DescriptionParam { get; set; }
        public SqliteParameter HostIDParam { get; set; }
        public SqliteParameter UpdateNumber { get; set; }

        public TemplateManager(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            IDParam = UpdateMemory("@ID", DbType.Int32);
            // IP, DNS and Description are text values, so they are typed as DbType.String.
            IPParam = UpdateMemory("@IP", DbType.String);
            DNSParam = UpdateMemory("@DNS", DbType.String);
            DescriptionParam = UpdateMemory("@Description", DbType.String);
            HostIDParam = UpdateMemory("@HostID", DbType.Int32);
            // UpdateNumber lacks the Param suffix that the other properties use, and it is the
            // only Int64 here, which leaves room for values beyond the Int32 range.
            UpdateNumber = UpdateMemory("@UpdateNumber", DbType.Int64);
        }

        protected override string ReduceMethod => "SELECT ID,IP,DNS,Description,HostID,UpdateNumber FROM Template";
    }
}
