/*
 * Reads session-host time log rows, made up of start and end dates plus session and host database
 * IDs, and exposes one typed parameter per column.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public class DirectoryStack : DialogOptions
    {
        public SqliteParameter StartDateParam { get; set; }
        public SqliteParameter EndDataParam { get; set; }
        public SqliteParameter SessionDbIDParam { get; set; }
        public SqliteParameter HostDbIDParam { get; set; }

        public DirectoryStack(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            // Dates are carried as Int64 numbers rather than DbType.DateTime, so callers supply
            // numeric values for them.
            StartDateParam = UpdateMemory("@StartDate", DbType.Int64);
            // The property is named EndDataParam, but its parameter is @EndDate, which matches the
            // EndDate column.
            EndDataParam = UpdateMemory("@EndDate", DbType.Int64);
            SessionDbIDParam = UpdateMemory("@SessionDbID", DbType.Int32);
            HostDbIDParam = UpdateMemory("@HostDbID", DbType.Int32);
        }

        protected override string ReduceMethod => "SELECT StartDate,EndDate,SessionDbID,HostDbID FROM SessionHostTimeLog";
    }
}
