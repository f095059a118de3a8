/*
 * Describes a query over RouteSession that reads ID and LastHubSampleSetID, and exposes one typed
 * parameter for each of those columns.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public class ActivityAttribute : DialogOptions
    {
        public SqliteParameter IDParam { get; set; }
        public SqliteParameter LastHubSampleSetIDParam { get; set; }

        public ActivityAttribute(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            // Both parameters are Int64, so 64-bit identifiers pass through without narrowing.
            IDParam = UpdateMemory("@ID", DbType.Int64);
            LastHubSampleSetIDParam = UpdateMemory("@LastHubSampleSetID", DbType.Int64);
        }

        protected override string ReduceMethod => "SELECT ID,LastHubSampleSetID FROM RouteSession";
    }
}
