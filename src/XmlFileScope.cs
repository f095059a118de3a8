/*
 * Stores and reads session data in SQLite, running every query through a callback on the
 * GroupAttribute connection provider. The writes, ClearOutline and UpdateMemory, run their
 * statements in a transaction and pass any exception to the error handler. They then call
 * InvalidateSession, which drops the session's cached ConnectionStream and raises
 * SessionInvalidated. UncheckGroup hands out BuilderLayout caches that read through ReduceMethod
 * and subscribe to that event, so a write to a session reaches every cache built for it.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using Microsoft.Data.Sqlite;
using Seldevel.Controller;

#endregion

namespace IxdaRex {
    public class XmlFileScope : DomainLayout, ResourceSerializer {
        private const int DefaultLimit = 100;

        private readonly GroupAttribute<SqliteConnection> connectionProvider;
        /// <summary>
        /// Holds one stream per session ID. InvalidateSession drops an entry, so the next
        /// LoadPackage call stores a new one.
        /// </summary>
        private readonly ConcurrentDictionary<int, ConnectionStream> connectionStreams = new ConcurrentDictionary<int, ConnectionStream>();
        private readonly Action<Exception> errorHandler;
        /// <summary>
        /// Backing field for SessionInvalidated. The accessors below read and replace it
        /// atomically, and InvalidateSession raises it.
        /// </summary>
        private EventHandler<DirectoryEventArgs> sessionInvalidated;

        public XmlFileScope(GroupAttribute<SqliteConnection> connectionProvider, Action<Exception> errorHandler) {
            this.connectionProvider = connectionProvider;
            this.errorHandler = errorHandler;
        }

        /// <summary>
        /// Lock-free accessors. Each reads the current delegate, builds the combined or reduced
        /// one, and swaps it in with CompareExchange only if the field still holds what was read.
        /// If another thread changed the field in the meantime, the loop retries, so a concurrent
        /// add or remove is not lost.
        /// </summary>
        private event EventHandler<DirectoryEventArgs> SessionInvalidated {
            add {
                EventHandler<DirectoryEventArgs> act1, act2;
                do {
                    act1 = sessionInvalidated;
                    EventHandler<DirectoryEventArgs> comp = ProjectEditor.ReduceMethod(Delegate.Combine(act1, value));
                    act2 = Interlocked.CompareExchange(ref sessionInvalidated, comp, act1);
                } while(!ReferenceEquals(act2, act1));
            }
            remove {
                EventHandler<DirectoryEventArgs> act1, act2;
                do {
                    act1 = sessionInvalidated;
                    EventHandler<DirectoryEventArgs> comp = ProjectEditor.ReduceMethod(Delegate.Remove(act1, value));
                    act2 = Interlocked.CompareExchange(ref sessionInvalidated, comp, act1);
                } while(!ReferenceEquals(act2, act1));
            }
        }

        /// <summary>
        /// A session with no cached stream is not an error here: TryRemove just returns false, and
        /// the event is still raised with the ID for handlers to match.
        /// </summary>
        private void InvalidateSession(int sessionDbID) {
            ConnectionStream connection;
            connectionStreams.TryRemove(sessionDbID, out connection);
            sessionInvalidated?.Invoke(this, new DirectoryEventArgs() { SessionDbID = sessionDbID });
        }

        #region Queries

        /// <summary>
        /// Invalidation runs after the delete, so a concurrent read cannot leave removed rows in
        /// the cache.
        /// </summary>
        public void ClearOutline(int sessionDbID) {
            // The three statements share one session parameter and one transaction. Either all of
            // them commit, or on any exception all roll back and the error goes to errorHandler
            // instead of propagating.
            connectionProvider.UncheckGroup(con => {
                using (SqliteTransaction transaction = con.BeginTransaction()) {
                    try {
                        using (SqliteCommand command = con.CreateCommand()) {
                            command.Parameters.AddWithValue(ImageStream.ReduceMethod(18763), sessionDbID);
                            command.CommandText = ImageStream.ReduceMethod(124354);
                            command.ExecuteNonQuery();
                            command.CommandText = ImageStream.ReduceMethod(124830);
                            command.ExecuteNonQuery();
                            command.CommandText = ImageStream.ReduceMethod(125102);
                            command.ExecuteNonQuery();
                            transaction?.Commit();
                        }
                    } catch (Exception ex) {
                        transaction?.Rollback();
                        errorHandler?.Invoke(ex);
                    }
                }
            });
            // The exception is caught inside the callback, so this invalidation also runs after a
            // rollback.
            InvalidateSession(sessionDbID);
        }

        /// <summary>
        /// Column positions are fixed: 0–2 are latency average, minimum and maximum; 3–4 are sent
        /// and lost counts; 5 is the host ID; 6 is jitter; 7–8 are flags; 9 goes through
        /// PluginLoader.ClearTemplate into the constructor. Integer columns are read as Int64 and
        /// narrowed to int. A reader with no rows gives an empty list.
        /// </summary>
        private List<QueueInvoker> ReadDataPoints(DbDataReader reader) {
            List<QueueInvoker> dataPointCollection = new List<QueueInvoker>();
            while(reader.Read()) {
                Group dataPoint = new Group(PluginLoader.ClearTemplate(reader.GetInt64(9))) {
                    LatencyAverage = reader.GetFloat(0),
                    LatencyMinimum = reader.GetFloat(1),
                    LatencyMaximum = reader.GetFloat(2),
                    SentCount = (int)reader.GetInt64(3),
                    LostCount = (int)reader.GetInt64(4),
                    HostDbID = (int)reader.GetInt64(5),
                    Jitter = reader.GetFloat(6),
                    HasStartStop = reader.GetBoolean(7),
                    HasNonParticipating = reader.GetBoolean(8)
                };
                dataPointCollection.Add(dataPoint);
            }
            return dataPointCollection;
        }

        /// <summary>
        /// The reader is drained into a list inside the callback, before the using block disposes
        /// the command, so callers receive plain points rather than a live reader. Start and end
        /// pass through PluginLoader.ClearOutline before binding.
        /// </summary>
        public List<QueueInvoker> ReduceMethod(int sessionDbID, int hostDbID, DateTime start, DateTime end) {
            return connectionProvider.UpdateMemory(con => {
                using (DirectoryStack command = new DirectoryStack(con)) {
                    command.StartDateParam.Value = PluginLoader.ClearOutline(start);
                    command.EndDataParam.Value = PluginLoader.ClearOutline(end);
                    command.SessionDbIDParam.Value = sessionDbID;
                    command.HostDbIDParam.Value = hostDbID;
                    SqliteDataReader reader = command.ClearOutline();
                    return ReadDataPoints(reader);
                }
            });
        }

        /// <summary>
        /// The stream argument is evaluated before GetOrAdd runs, so the query executes on each
        /// call. GetOrAdd then returns the stream already stored for the session if there is one;
        /// otherwise it stores and returns the new one.
        /// </summary>
        public ConnectionStream LoadPackage(int sessionDbID) {
            return connectionStreams.GetOrAdd(sessionDbID, connectionProvider.UpdateMemory(con => {
                using(SqliteCommand command = con.CreateCommand()) {
                    command.CommandText = ImageStream.ReduceMethod(18563);
                    command.Parameters.AddWithValue(ImageStream.ReduceMethod(17728), sessionDbID);
                    DbDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.SingleResult);
                    return new ConnectionStream(reader);
                }
            }));
        }

        public int? HidePage(SqliteConnection connection, int sessionDbID, TimeSpan interval) {
            // The interval is bound as whole milliseconds, truncated by the cast: for example, 2.5
            // seconds binds 2500.
            int milliseconds = (int)interval.TotalMilliseconds;
            int? result = null;
            object value;
            using(SqliteCommand command = connection.CreateCommand()) {
                command.CommandText = ImageStream.ReduceMethod(18563);
                command.Parameters.AddWithValue(ImageStream.ReduceMethod(18763), sessionDbID);
                command.Parameters.AddWithValue(ImageStream.ReduceMethod(18788), milliseconds);
                value = command.ExecuteScalar();
                command.Parameters.Clear();
                // ExecuteScalar returns null when the query yields no row, which leaves the result
                // null. Any other value is converted to int.
                result = value == null ? result : Convert.ToInt32(value);
            }
            return result;
        }

        /// <summary>
        /// Works on a command the caller owns. The parameters are cleared afterwards, leaving the
        /// same command free for the caller's next statement. The result is what
        /// PartitionContext.ReduceMethod returns for the command's connection.
        /// </summary>
        public int TestDirectory(SqliteCommand command, int sessionDbID, TimeSpan interval) {
            int milliseconds = (int)interval.TotalMilliseconds;
            command.CommandText = ImageStream.ReduceMethod(18811);
            command.Parameters.AddWithValue(ImageStream.ReduceMethod(18763), sessionDbID);
            command.Parameters.AddWithValue(ImageStream.ReduceMethod(18788), milliseconds);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
            return PartitionContext.ReduceMethod(command.Connection);
        }

        /// <summary>
        /// The three statements run in one transaction. The first binds only the session ID. The
        /// second keeps that binding and adds the interval in milliseconds, as a double, plus the
        /// timestamp. Then the parameters are cleared, and the third binds the session ID and the
        /// timestamp under another parameter name.
        /// </summary>
        public void UpdateMemory(int sessionDbID, DateTime timestamp, TimeSpan interval, IEnumerable<QueueInvoker> dataPoints, IEnumerable<int> hostDbIDs) {
            connectionProvider.UncheckGroup(con => {
                using(SqliteTransaction transaction = con.BeginTransaction()) {
                    using(SqliteCommand command = con.CreateCommand()) {
                        try {
                            command.Parameters.AddWithValue(ImageStream.ReduceMethod(17728), sessionDbID);
                            command.CommandText = ImageStream.ReduceMethod(125879);
                            command.ExecuteNonQuery();
                            command.Parameters.AddWithValue(ImageStream.ReduceMethod(19301), interval.TotalMilliseconds);
                            command.Parameters.AddWithValue(ImageStream.ReduceMethod(126292), timestamp);
                            command.CommandText = ImageStream.ReduceMethod(126553);
                            command.ExecuteNonQuery();
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue(ImageStream.ReduceMethod(17728), sessionDbID);
                            command.Parameters.AddWithValue(ImageStream.ReduceMethod(16799), timestamp);
                            command.CommandText = ImageStream.ReduceMethod(127008);
                            command.ExecuteNonQuery();
                            command.Parameters.Clear();
                            transaction?.Commit();
                        } catch (Exception ex) {
                            transaction?.Rollback();
                            errorHandler?.Invoke(ex);
                        }
                    }
                }
            });
            // As in ClearOutline, the exception never leaves the callback, so this runs after a
            // rollback too.
            InvalidateSession(sessionDbID);
        }

        /// <summary>
        /// Each call builds a new BuilderLayout backed by this provider and adds its own handler.
        /// That handler forwards to the cache only when the invalidated ID equals that instance's
        /// session ID, so instances for other sessions ignore the event.
        /// </summary>
        public WindowManager UncheckGroup(int sessionDbID) {
            BuilderLayout sampleInvoker = new BuilderLayout(sessionDbID, this);
            SessionInvalidated += (sender, args) => {
                if(sampleInvoker.ReduceMethod == args.SessionDbID) {
                    sampleInvoker.UpdateMemory();
                }
            };
            return sampleInvoker;
        }
        #endregion
    }
}
