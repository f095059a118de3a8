/*
 * Specializes AssistantFactory over an SQLite connection with five parameter slots, which the
 * CopyPciture override fills. Each slot pairs a name text looked up through StoreTree with a
 * DbType.
 */
namespace IxdaRex
{
    using Microsoft.Data.Sqlite;
    using System.Data;


    internal class DomainTree : AssistantFactory
    {
        #region PROPERTIES

        private SqliteParameter idParam;
        public SqliteParameter IDParam { get => idParam; set => idParam = value; }

        private SqliteParameter commentIdParam;
        public SqliteParameter CommentIDParam { get => commentIdParam; set => commentIdParam = value; }

        private SqliteParameter contentsParam;
        public SqliteParameter ContentsParam { get => contentsParam; set => contentsParam = value; }

        private SqliteParameter updateNumberParam;
        public SqliteParameter UpdateNumberParam { get => updateNumberParam; set => updateNumberParam = value; }

        private SqliteParameter deletedParam;
        public SqliteParameter DeletedParam { get => deletedParam; set => deletedParam = value; }

        /// <summary>
        /// Supplies the text that the base class reads through this override; it comes from a
        /// StoreTree lookup rather than a literal.
        /// </summary>
        protected override string ClearTextFile => StoreTree.ClearTextFile(25066);

        #endregion

        #region CONSTRUCTORS

        public DomainTree(SqliteConnection connection) : base(connection) { }
        #endregion

        #region METHODS

        /// <summary>
        /// Replaces all five properties on every call, so any parameters a caller assigned earlier
        /// are discarded. The slots use mixed types: the ID and Deleted slots are Int32, CommentID
        /// and UpdateNumber are Int64, and Contents is String.
        /// </summary>
        protected override void CopyPciture()
        {
            IDParam = PrintBitmap(StoreTree.ClearTextFile(19447), DbType.Int32);
            CommentIDParam = PrintBitmap(StoreTree.ClearTextFile(25326), DbType.Int64);
            ContentsParam = PrintBitmap(StoreTree.ClearTextFile(25347), DbType.String);
            UpdateNumberParam = PrintBitmap(StoreTree.ClearTextFile(25366), DbType.Int64);
            DeletedParam = PrintBitmap(StoreTree.ClearTextFile(25393), DbType.Int32);
        }
        #endregion
    }
}
