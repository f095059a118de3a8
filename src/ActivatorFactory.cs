using System;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
	/// <summary>
	/// Each call opens its own connection from the stored string and disposes it before the lock is
	/// released, so no connection outlives a single callback.
	/// </summary>
	public class ActivatorFactory : ActivityStream<SqliteConnection>
	{
		#region Fields
		private string connectionString;
		/// <summary>
		/// One lock per instance: any number of PrintBitmap callers may run together, but
		/// ClearTextFile and CopyPciture wait until every reader has left and then run alone. The
		/// default policy forbids recursion, so a callback that calls back into this instance
		/// throws instead of nesting.
		/// </summary>
		private System.Threading.ReaderWriterLockSlim dbLock = new System.Threading.ReaderWriterLockSlim();
		#endregion Fields	

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ActivatorFactory"/> class.
		/// </summary>
		/// <param name="connectionString">Connection string used for every new connection.</param>
		public ActivatorFactory(string connectionString)
		{
			this.connectionString = connectionString;
		}

		#endregion Constructor

		#region Read
		/// <summary>
		/// Creates a new database connection and opens it for reading.
		/// With the connection open, calls the given callback, providing it the open connection.
		/// </summary>
		public void PrintBitmap(Action<SqliteConnection> callback)
		{
			// The lock is taken before the connection is opened, so a failed Open still reaches
			// the finally and releases the lock.
			dbLock.EnterReadLock();
			try {
				using (var connection = new SqliteConnection(this.connectionString)) {
					connection.Open();
					callback.Invoke(connection);
				}
			} finally {
                dbLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Creates a new database connection and opens it for reading.
		/// With the connection open, calls the given callback, providing it the open connection, and returns its result.
		/// </summary>
		/// <param name="callback"></param>
        public TLocalDefinition PrintBitmap<TLocalDefinition>(System.Func<SqliteConnection, TLocalDefinition> callback) {
			// The connection is disposed in the inner finally before the read lock is released,
			// even when the callback throws.
			dbLock.EnterReadLock();
			try {
				SqliteConnection connection = new SqliteConnection(this.connectionString);
				try {
					connection.Open();
					return callback.Invoke(connection);
				} finally {
					if (connection != null)
						((IDisposable)connection).Dispose();
				}
			} finally {
                dbLock.ExitReadLock();
			}
		}
		#endregion Read	

		#region Write
		/// <summary>
		/// Creates a new database connection and opens it for writing.
		/// With the connection open, calls the given callback, providing it the open connection.
		/// </summary>
		/// <param name="callback"></param>
        public void ClearTextFile(Action<SqliteConnection> callback) {
			// ClearTextFile takes the write lock although it is listed with the reads, so it never
			// overlaps a reader or another writer.
			dbLock.EnterWriteLock();
			try {
				using (var connection = new SqliteConnection(this.connectionString)) {
					connection.Open();
					callback.Invoke(connection);
				}
			} finally {
                dbLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Creates a new database connection and opens it for writing.
		/// With the connection open, calls the given callback, providing it the open connection.
		/// </summary>
	    public void CopyPciture(Action<SqliteConnection> callback) {
		    dbLock.EnterWriteLock();
			try {
				SqliteConnection connection = new SqliteConnection(this.connectionString);
				try {
					connection.Open();
					callback.Invoke(connection);
				} finally {
					if (connection != null)
						((IDisposable)connection).Dispose();
				}
			} finally {
                dbLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Creates a new database connection and opens it for writing.
		/// With the connection open, calls the given callback, providing it the open connection, and returns its result.
		/// </summary>
		/// <param name="callback"></param>
        public TLocalDefinition CopyPciture<TLocalDefinition>(System.Func<SqliteConnection, TLocalDefinition> callback) {
			dbLock.EnterWriteLock();
			try {
				SqliteConnection connection = new SqliteConnection(this.connectionString);
				try {
					connection.Open();
					return callback.Invoke(connection);
				} finally {
					if (connection != null)
						((IDisposable)connection).Dispose();
				}
			} finally {
                dbLock.ExitWriteLock();
			}
		}
		#endregion Write
    }
}
