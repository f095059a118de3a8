/*
 * Holds four SqliteParameter handles for this DialogOptions subclass: a 32-bit session value,
 * 64-bit start and end database IDs, and a 32-bit limit. The UncheckGroup override assigns all
 * four, each from UpdateMemory with an ImageStream key and a DbType.
 */
using Microsoft.Data.Sqlite;
using System.Data;
namespace IxdaRex {
    internal class ComponentProvider : DialogOptions {
        private SqliteParameter sessionParam;
        private SqliteParameter startDbIDParam;
        private SqliteParameter endDbIDParam;
        private SqliteParameter limitParam;

        public ComponentProvider(SqliteConnection connection) : base(connection) {
        }

        public SqliteParameter SessionParam { get => sessionParam; set => sessionParam = value; }
        public SqliteParameter StartDbIDParam { get => startDbIDParam; set => startDbIDParam = value; }
        public SqliteParameter EndDbIDParam { get => endDbIDParam; set => endDbIDParam = value; }
        public SqliteParameter LimitParam { get => limitParam; set => limitParam = value; }

        /// <summary>
        /// Key 22453 appears only in this class. The session key used below is shared with
        /// OutlineFactory and ReferenceStream.
        /// </summary>
        protected override string ReduceMethod => ImageStream.ReduceMethod(22453);

        protected override void UncheckGroup() {
            // Session uses key 22128 with Int32, the same pairing OutlineFactory and
            // ReferenceStream use. Both ID bounds are Int64, so IDs beyond the int range can be
            // bound.
            SessionParam = UpdateMemory(ImageStream.ReduceMethod(22128), DbType.Int32);
            StartDbIDParam = UpdateMemory(ImageStream.ReduceMethod(23469), DbType.Int64);
            EndDbIDParam = UpdateMemory(ImageStream.ReduceMethod(23484), DbType.Int64);
            LimitParam = UpdateMemory(ImageStream.ReduceMethod(23497), DbType.Int32);
        }
    }
}
