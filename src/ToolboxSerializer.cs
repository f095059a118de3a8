/*
 * Runs database work under one shared reader-writer lock, taking each connection from a
 * caller-supplied factory. PrintBitmap holds the shared read lock, while CopyPciture and
 * ClearTextFile hold the exclusive write lock. Each method invokes the factory once inside the
 * lock and hands the result straight to the callback. The connection is never opened or disposed
 * here, so its state and lifetime stay with whoever supplies the factory.
 */
using System;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
	public class ToolboxSerializer : ActivityStream<SqliteConnection>
	{
		#region Fields
		private readonly Func<SqliteConnection> queryFactory;
		/// <summary>
		/// Recursion support lets a callback call back into this instance on the same thread, such
		/// as a read inside a write, but entering the write lock while holding only the read lock
		/// still throws LockRecursionException.
		/// </summary>
		private readonly System.Threading.ReaderWriterLockSlim dbLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);
		#endregion Fields

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolboxSerializer"/> class.
		/// </summary>
		/// <param name="queryFactory">Query Factory.</param>
		public ToolboxSerializer(Func<SqliteConnection> queryFactory)
		{
			this.queryFactory = queryFactory;
		}
		#endregion Constructor

		#region ActivityStream Implementation
        public void CopyPciture(Action<SqliteConnection> callback)
		{
			dbLock.EnterWriteLock();
			try {
				callback.Invoke(queryFactory.Invoke());
			} finally {
                dbLock.ExitWriteLock();
			}
		}

        public void PrintBitmap(Action<SqliteConnection> callback)
		{
			// Releasing in finally frees the lock even when the factory or the callback throws.
			dbLock.EnterReadLock();
			try {
				callback.Invoke(queryFactory.Invoke());
			} finally {
                dbLock.ExitReadLock();
			}
		}

        public TLocalDefinition PrintBitmap<TLocalDefinition>(Func<SqliteConnection, TLocalDefinition> callback)
		{
			dbLock.EnterReadLock();
			try {
				return callback.Invoke(queryFactory.Invoke());
			} finally {
                dbLock.ExitReadLock();
			}
		}

        public TLocalDefinition CopyPciture<TLocalDefinition>(Func<SqliteConnection, TLocalDefinition> callback)
		{
			dbLock.EnterWriteLock();
			try {
				return callback.Invoke(queryFactory.Invoke());
			} finally {
                dbLock.ExitWriteLock();
			}
		}

        [Obsolete("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.")]
        public void ClearTextFile(Action<SqliteConnection> callback)
		{
			dbLock.EnterWriteLock();
			try {
				callback.Invoke(queryFactory.Invoke());
			} finally {
                dbLock.ExitWriteLock();
			}
		}
		#endregion
    }
}
