/*
 * Holds three SqliteParameter handles for this DialogOptions subclass: a 32-bit ID, a 64-bit
 * comment ID and a 64-bit update number. UncheckGroup assigns all three, and key 25410 supplies
 * the base string.
 */
using Microsoft.Data.Sqlite;
using System.Data;
namespace IxdaRex {
    internal class WindowResolver : DialogOptions {
        private SqliteParameter idParam;
        private SqliteParameter commentIDParam;
        private SqliteParameter updateNumberParam;

        public WindowResolver(SqliteConnection connection) : base(connection) {
        }

        public SqliteParameter IDParam { get => idParam; set => idParam = value; }
        public SqliteParameter CommentIDParam { get => commentIDParam; set => commentIDParam = value; }
        public SqliteParameter UpdateNumberParam { get => updateNumberParam; set => updateNumberParam = value; }

        protected override string ReduceMethod => ImageStream.ReduceMethod(25410);

        protected override void UncheckGroup() {
            // These three keys and DbTypes match the first, second and fourth parameters of
            // ConditionSettings, which adds contents and deleted on top of them.
            IDParam = UpdateMemory(ImageStream.ReduceMethod(19447), DbType.Int32);
            CommentIDParam = UpdateMemory(ImageStream.ReduceMethod(25326), DbType.Int64);
            UpdateNumberParam = UpdateMemory(ImageStream.ReduceMethod(25366), DbType.Int64);
        }
    }
}
