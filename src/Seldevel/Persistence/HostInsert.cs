using System.Data;
using Microsoft.Data.Sqlite;

namespace Seldevel.Persistence
{
    /// <summary>
    /// Adds one Hosts row of a session, with the columns ProcessStack reads back from Hosts.
    /// </summary>
    public class HostInsert : IxdaRex.QueueHelper
    {
        public SqliteParameter SessionParam { get; set; }
        public SqliteParameter IPParam { get; set; }
        public SqliteParameter DNSParam { get; set; }
        public SqliteParameter DescriptionParam { get; set; }
        public SqliteParameter HostIDParam { get; set; }
        public SqliteParameter UpdateNumber { get; set; }

        public HostInsert(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            SessionParam = UpdateMemory("@Session", DbType.Int32);
            IPParam = UpdateMemory("@IP", DbType.String);
            DNSParam = UpdateMemory("@DNS", DbType.String);
            DescriptionParam = UpdateMemory("@Description", DbType.String);
            HostIDParam = UpdateMemory("@HostID", DbType.Int32);
            UpdateNumber = UpdateMemory("@UpdateNumber", DbType.Int64);
        }

        protected override string ReduceMethod => "INSERT INTO Hosts(SessionID,IP,HostName,Description,HostID,UpdateNumber) VALUES (@Session,@IP,@DNS,@Description,@HostID,@UpdateNumber)";
    }
}
