/*
 * Reads ID and RouteID from DataSet and exposes an Int32 parameter for each of those columns.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public class DeploymentQueue : DialogOptions
    {
        public SqliteParameter IDParam { get; set; }
        public SqliteParameter RouteIDParam { get; set; }

        public DeploymentQueue(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            // Unlike the Int64 IDs in ActivityAttribute, both DataSet keys are typed Int32, so
            // values beyond 32 bits would not fit.
            IDParam = UpdateMemory("@ID", DbType.Int32);
            RouteIDParam = UpdateMemory("@RouteID", DbType.Int32);
        }

        protected override string ReduceMethod => "SELECT ID,RouteID FROM DataSet";
    }
}
