/*
 * Inserts an SsdpHost row, filling ID and Popularity through two Int32 parameters whose names
 * match the statement's placeholders.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public class ConnectionInfo : DialogOptions
    {
        public SqliteParameter IDParam { get; set; }
        public SqliteParameter PopularityParam { get; set; }

        public ConnectionInfo(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            // These names must match @ID and @Popularity in the insert text below, or the insert
            // has no value for that placeholder.
            IDParam = UpdateMemory("@ID", DbType.Int32);
            PopularityParam = UpdateMemory("@Popularity", DbType.Int32);
        }

        protected override string ReduceMethod => "INSERT INTO SsdpHost(ID,Popularity) VALUES (@ID,@Popularity)";
    }
}
