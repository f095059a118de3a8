/*
 * Defines a parameterized SQLite query on top of AssistantFactory, taking its text from the
 * ClearTextFile override. CopyPciture creates four typed parameters and exposes them as properties
 * for a session, a start and end database id, and a row limit.
 */
using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal class XmlFileToken : AssistantFactory
    {
        private SqliteParameter sessionParam;
        private SqliteParameter startDbIdParam;
        private SqliteParameter endDbIdParam;
        private SqliteParameter limitParam;

        public XmlFileToken(SqliteConnection connection) : base(connection) { }

        public SqliteParameter SessionParam { get => sessionParam; set => sessionParam = value; }
        public SqliteParameter StartDbIDParam { get => startDbIdParam; set => startDbIdParam = value; }
        public SqliteParameter EndDbIDParam { get => endDbIdParam; set => endDbIdParam = value; }
        public SqliteParameter LimitParam { get => limitParam; set => limitParam = value; }

        #region Query
        protected override string ClearTextFile => StoreTree.ClearTextFile(22453);
        protected override void CopyPciture() {
            SessionParam  = PrintBitmap(StoreTree.ClearTextFile(22128), DbType.Int32);
            // Both id bounds are created as Int64, while the session and limit are Int32. The
            // session parameter uses the same StoreTree.ClearTextFile(22128) key as the session
            // parameter in ViewLayout.
            StartDbIDParam = PrintBitmap(StoreTree.ClearTextFile(23469), DbType.Int64);
            EndDbIDParam = PrintBitmap(StoreTree.ClearTextFile(23484), DbType.Int64);
            LimitParam = PrintBitmap(StoreTree.ClearTextFile(23497), DbType.Int32);
        }
        #endregion
    }
}
