using System.Data;
using Microsoft.Data.Sqlite;

namespace Seldevel.Persistence
{
    /// <summary>
    /// Adds one SessionComments row, with the columns ProcessStack reads back from it.
    /// </summary>
    public class CommentInsert : IxdaRex.QueueHelper
    {
        public SqliteParameter DateParam { get; set; }
        public SqliteParameter SessionIDParam { get; set; }
        public SqliteParameter ContentsParam { get; set; }
        public SqliteParameter UpdateNumberParam { get; set; }
        public SqliteParameter CommentIDParam { get; set; }

        public CommentInsert(SqliteConnection con) : base(con) { }

        protected override void UncheckGroup()
        {
            DateParam = UpdateMemory("@Timestamp", DbType.Int64);
            SessionIDParam = UpdateMemory("@Session", DbType.Int32);
            ContentsParam = UpdateMemory("@Comment", DbType.String);
            UpdateNumberParam = UpdateMemory("@UpdateNumber", DbType.Int64);
            CommentIDParam = UpdateMemory("@CommentID", DbType.Int64);
        }

        protected override string ReduceMethod => "INSERT INTO SessionComments(SessionID,Timestamp,Comment,CommentID,UpdateNumber) VALUES (@Session,@Timestamp,@Comment,@CommentID,@UpdateNumber)";
    }
}
