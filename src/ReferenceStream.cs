/*
 * Holds two SqliteParameter handles for this DialogOptions subclass, a 32-bit session value and a
 * 64-bit timestamp. UncheckGroup assigns both, and key 22198 supplies the base string.
 */
using Microsoft.Data.Sqlite;
using System.Data;
namespace IxdaRex {
    internal class ReferenceStream : DialogOptions {
        private SqliteParameter sessionParam;
        private SqliteParameter timestamp;

        public ReferenceStream(SqliteConnection connection) : base(connection) {
        }

        public SqliteParameter SessionParam { get => sessionParam; set => sessionParam = value; }
        public SqliteParameter Timestamp { get => timestamp; set => timestamp = value; }

        protected override string ReduceMethod => ImageStream.ReduceMethod(22198);

        protected override void UncheckGroup() {
            // Session key 22128 with Int32 matches the other session-bound subclasses, so the same
            // binding code can serve all of them.
            SessionParam = UpdateMemory(ImageStream.ReduceMethod(22128), DbType.Int32);
            Timestamp = UpdateMemory(ImageStream.ReduceMethod(22432), DbType.Int64);
        }
    }
}
