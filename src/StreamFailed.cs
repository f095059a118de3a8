/*
 * Declares a plain exception type and an extension method that reads the rowid of the latest
 * SQLite insert.
 */
using System;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public class ActivatorStream : Exception
    {
        public ActivatorStream()
        {
        }

        public ActivatorStream(string message)
            : base(message)
        { }

        public ActivatorStream(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    public static class PartitionContext
    {
        private const string LastInsertRowIdFunction = "last_insert_rowid()";
        private const string LastInsertRowIdQuery = "SELECT last_insert_rowid()";

        /// <summary>
        /// Call this on the connection that did the insert, because SQLite tracks this rowid per
        /// connection and yields 0 before any insert.
        /// </summary>
        public static int ReduceMethod(this SqliteConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT last_insert_rowid()";
                // Rowids are 64-bit, so Convert.ToInt32 throws OverflowException once the value
                // exceeds int.MaxValue.
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
