using System.Data;
using Microsoft.Data.Sqlite;

namespace Seldevel.Persistence
{
    /// <summary>
    /// Adds one SampleSets row: the route it was taken on, its time and its latencies as a blob.
    /// </summary>
    public class SampleSetInsert : IxdaRex.QueueHelper
    {
        public SqliteParameter SessionParam { get; set; }
        public SqliteParameter RouteParam { get; set; }
        public SqliteParameter DateTimeParam { get; set; }
        public SqliteParameter LatenciesParam { get; set; }

        public SampleSetInsert(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            SessionParam = UpdateMemory("@Session", DbType.Int32);
            RouteParam = UpdateMemory("@Route", DbType.Int64);
            DateTimeParam = UpdateMemory("@DateTime", DbType.Int64);
            LatenciesParam = UpdateMemory("@Latencies", DbType.Binary);
        }

        protected override string ReduceMethod => "INSERT INTO SampleSets(SessionID,Route,DateTime,Latencies) VALUES (@Session,@Route,@DateTime,@Latencies)";
    }
}
