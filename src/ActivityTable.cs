/*
 * Pairs a RouteSessionRoutes query for SessionID and RouteID with two parameter properties that
 * this class itself never assigns.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal class ActivityTable : DialogOptions
    {
        public SqliteParameter SessionParam { get; set; }
        public SqliteParameter RouteIDParam { get; set; }

        public ActivityTable(SqliteConnection con) : base(con) { }

        protected override string ReduceMethod => "SELECT SessionID,RouteID FROM RouteSessionRoutes";
    }
}
