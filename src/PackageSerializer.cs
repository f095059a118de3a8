/*
 * Inserts a DataSetDetail row that links a data set to a host and a hop, using three Int32
 * parameters bound to the statement's placeholders.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public class PackageSerializer : DialogOptions
    {
        public SqliteParameter RouteParam { get; set; }
        public SqliteParameter HostParam { get; set; }
        public SqliteParameter HopParam { get; set; }

        public PackageSerializer(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            // The @RouteID placeholder fills the DataSetID column, so the value set on RouteParam
            // is stored as the data set ID.
            RouteParam = UpdateMemory("@RouteID", DbType.Int32);
            HostParam = UpdateMemory("@HostID", DbType.Int32);
            HopParam = UpdateMemory("@HopID", DbType.Int32);
        }

        protected override string ReduceMethod => "INSERT INTO DataSetDetail(DataSetID,HostID,HopID) VALUES (@RouteID,@HostID,@HopID)";
    }
}
