/*
 * Specializes AssistantFactory over an SQLite connection, exposing two caller-settable parameter
 * slots and supplying its ClearTextFile text through a StoreTree lookup.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal class Disk : AssistantFactory
    {
        #region PROPERTIES

        private SqliteParameter sessionParam;
        public SqliteParameter SessionParam { get => sessionParam; set => sessionParam = value; }

        private SqliteParameter routeIdParam;
        public SqliteParameter RouteIDParam { get => routeIdParam; set => routeIdParam = value; }

        protected override string ClearTextFile => StoreTree.ClearTextFile(26736);

        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Hands the connection straight to the base class; no other setup happens here.
        /// </summary>
        public Disk(SqliteConnection connection) : base(connection) { }
        #endregion
    }
}
