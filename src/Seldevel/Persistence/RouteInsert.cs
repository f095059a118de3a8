/*
 * Inserts a PathHandle row of session, popularity and route ID. It derives from
 * IxdaRex.QueueHelper rather than DialogOptions, yet overrides the same parameter-setup and
 * SQL-text members.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace Seldevel.Persistence
{
    public class RouteInsert : IxdaRex.QueueHelper
    {
        public SqliteParameter SessionParam { get; set; }
        public SqliteParameter PopularityParam { get; set; }
        public SqliteParameter RouteIDParam { get; set; }

        public RouteInsert(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            SessionParam = UpdateMemory("@Session", DbType.Int32);
            PopularityParam = UpdateMemory("@Popularity", DbType.Int32);
            // RouteID alone is Int64, so it accepts route identifiers wider than the Int32 session
            // and popularity values.
            RouteIDParam = UpdateMemory("@RouteID", DbType.Int64);
        }

        protected override string ReduceMethod => "INSERT INTO PathHandle(Session,Popularity,RouteID) VALUES (@Session,@Popularity,@RouteID)";
    }
}
