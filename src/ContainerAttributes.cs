/*
 * Two GroupAttribute<SqliteConnection> implementations run callbacks against SQLite under a
 * ReaderWriterLockSlim. UpdateMemory takes the shared read lock, so several readers can run at
 * once, while UncheckGroup and ReduceMethod take the exclusive write lock. DockingPaneManager
 * opens a new connection from its connection string on every call and disposes it before releasing
 * the lock. ToolboxAttribute passes the callback whatever its factory returns and neither opens
 * nor disposes it. The two locks use different recursion policies, which decide whether a callback
 * may call back into the same object.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Threading;
namespace IxdaRex {
    public class DockingPaneManager : GroupAttribute<SqliteConnection> {
        private string connectionString;
        /// <summary>
        /// With the default NoRecursion policy, a callback that calls any method of this same
        /// instance on the same thread gets LockRecursionException instead of a deadlock. Nested
        /// database work therefore has to stay inside one callback.
        /// </summary>
        private ReaderWriterLockSlim connectionLock = new ReaderWriterLockSlim();

        public DockingPaneManager(string connectionString) {
            this.connectionString = connectionString;
        }

        public void UpdateMemory(Action<SqliteConnection> action) {
            connectionLock.EnterReadLock();
            try {
                // The using disposal runs when the try block exits, before the finally releases
                // the read lock, so no connection outlives the lock that guards it.
                using var connection = new SqliteConnection(connectionString);
                connection.Open();
                action(connection);
            } finally {
                connectionLock.ExitReadLock();
            }
        }

        public TResult UpdateMemory<TResult>(Func<SqliteConnection, TResult> func) {
            connectionLock.EnterReadLock();
            try {
                using var connection = new SqliteConnection(connectionString);
                connection.Open();
                return func(connection);
            } finally {
                connectionLock.ExitReadLock();
            }
        }

        public void ReduceMethod(Action<SqliteConnection> action) {
            connectionLock.EnterWriteLock();
            try {
                // This explicit try/finally dispose behaves like the using form in UncheckGroup:
                // the connection is disposed before the write lock is freed.
                var connection = new SqliteConnection(connectionString);
                try {
                    connection.Open();
                    action(connection);
                } finally {
                    connection?.Dispose();
                }
            } finally {
                connectionLock.ExitWriteLock();
            }
        }

        public void UncheckGroup(Action<SqliteConnection> action) {
            connectionLock.EnterWriteLock();
            try {
                using var connection = new SqliteConnection(connectionString);
                connection.Open();
                action(connection);
            } finally {
                connectionLock.ExitWriteLock();
            }
        }

        public TResult UncheckGroup<TResult>(Func<SqliteConnection, TResult> func) {
            connectionLock.EnterWriteLock();
            try {
                var connection = new SqliteConnection(connectionString);
                try {
                    connection.Open();
                    return func(connection);
                } finally {
                    connection?.Dispose();
                }
            } finally {
                connectionLock.ExitWriteLock();
            }
        }
    }


    public class ToolboxAttribute : GroupAttribute<SqliteConnection> {
        private readonly Func<SqliteConnection> connectionFactory;
        /// <summary>
        /// SupportsRecursion lets a callback re-enter this object on the same thread, for example a
        /// read inside a write. Requesting the write lock while holding only the read lock still
        /// throws LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim connectionLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        public ToolboxAttribute(Func<SqliteConnection> connectionFactory) {
            this.connectionFactory = connectionFactory;
        }


        public void UncheckGroup(Action<SqliteConnection> action) {
            connectionLock.EnterWriteLock();
            try {
                // The factory is called once per call, inside the lock. Opening and disposing the
                // connection is left to the factory and the callback.
                action(connectionFactory());
            } finally {
                connectionLock.ExitWriteLock();
            }
        }

        public void UpdateMemory(Action<SqliteConnection> action) {
            connectionLock.EnterReadLock();
            try {
                action(connectionFactory());
            } finally {
                connectionLock.ExitReadLock();
            }
        }

        public TResult UpdateMemory<TResult>(Func<SqliteConnection, TResult> func) {
            connectionLock.EnterReadLock();
            try {
                return func(connectionFactory());
            } finally {
                connectionLock.ExitReadLock();
            }
        }

        public TResult UncheckGroup<TResult>(Func<SqliteConnection, TResult> func) {
            connectionLock.EnterWriteLock();
            try {
                return func(connectionFactory());
            } finally {
                connectionLock.ExitWriteLock();
            }
        }

        [Obsolete("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.", false)]
        public void ReduceMethod(Action<SqliteConnection> action) {
            connectionLock.EnterWriteLock();
            try {
                action(connectionFactory());
            } finally {
                connectionLock.ExitWriteLock();
            }
        }
    }
}
