/*
 * Holds five SqliteParameter handles for this DialogOptions subclass: a 32-bit ID, a 64-bit
 * comment ID, string contents, a 64-bit update number and a 32-bit deleted value. UncheckGroup
 * assigns each one from UpdateMemory with an ImageStream key and a DbType.
 */
using Microsoft.Data.Sqlite;
using System.Data;
namespace IxdaRex {
    internal class ConditionSettings : DialogOptions {
        private SqliteParameter idParam;
        private SqliteParameter commentIDParam;
        private SqliteParameter contentsParam;
        private SqliteParameter updateNumberParam;
        private SqliteParameter deletedParam;

        public ConditionSettings(SqliteConnection connection) : base(connection) {
        }

        public SqliteParameter IDParam { get => idParam; set => idParam = value; }
        public SqliteParameter CommentIDParam { get => commentIDParam; set => commentIDParam = value; }
        public SqliteParameter ContentsParam { get => contentsParam; set => contentsParam = value; }
        public SqliteParameter UpdateNumberParam { get => updateNumberParam; set => updateNumberParam = value; }
        public SqliteParameter DeletedParam { get => deletedParam; set => deletedParam = value; }

        /// <summary>
        /// Key 25066 sets this class apart from WindowResolver, which otherwise reuses three of
        /// this class's parameter keys.
        /// </summary>
        protected override string ReduceMethod => ImageStream.ReduceMethod(25066);

        protected override void UncheckGroup() {
            // Keys 19447, 25326 and 25366, with the same DbTypes, also appear in WindowResolver,
            // so a change to one of those names or types here should be matched there. Only
            // Contents (String) and Deleted (Int32) are unique to this class.
            IDParam = UpdateMemory(ImageStream.ReduceMethod(19447), DbType.Int32);
            CommentIDParam = UpdateMemory(ImageStream.ReduceMethod(25326), DbType.Int64);
            ContentsParam = UpdateMemory(ImageStream.ReduceMethod(25347), DbType.String);
            UpdateNumberParam = UpdateMemory(ImageStream.ReduceMethod(25366), DbType.Int64);
            DeletedParam = UpdateMemory(ImageStream.ReduceMethod(25393), DbType.Int32);
        }
    }
}
