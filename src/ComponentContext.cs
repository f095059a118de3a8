/*
 * Reads and writes squads, their sessions, summaries and summary entries in a SQLite database
 * through the GroupAttribute wrapper handed to the constructor. Queries run inside
 * database.UpdateMemory, whose delegate returns the result, and writes run inside
 * database.UncheckGroup; each delegate creates its own command on the connection it is given.
 * Every statement text and parameter name comes from StoreTree.ClearTextFile with a numeric key.
 * The save methods treat a DbID of 0 as a new record: they run the insert statement and write back
 * the id from connection.ReduceMethod(), so saving the same object again takes the update branch.
 * The list readers pass a failing row's exception to the error handler and skip that row.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.Persistence;

namespace IxdaRex
{
    /// <summary>
    /// The squad store of the session database (AspectFactory.SquadStorage): squads, their
    /// sessions, summaries and summary entries. Its SQL is hidden (StoreTree).
    /// </summary>
    public class OutlineManager : ImageSerializer
    {
        /// <summary>
        /// Wrapper that hands a SqliteConnection to each delegate; every method in this class
        /// reaches the database only through it.
        /// </summary>
        GroupAttribute<SqliteConnection> database;
        /// <summary>
        /// Receives exceptions raised while mapping a single row in ClearOutline, SplitClient and
        /// AddNode, so one bad row does not abort the whole read.
        /// </summary>
        private Action<Exception> errorHandler;

        /// <summary>
        /// Both arguments are stored as given; nothing here checks them for null, so a null handler
        /// would only fail when a row read throws.
        /// </summary>
        public OutlineManager(GroupAttribute<SqliteConnection> database, Action<Exception> errorHandler)
        {
            this.database = database;
            this.errorHandler = errorHandler;
        }

        /// <summary>
        /// Returns every squad AddNode reads, newest first.
        /// </summary>
        public ISquad[] ReduceMethod()
        {
            var squads = this.database.UpdateMemory(delegate (SqliteConnection connection)
            {
                return AddNode(connection);
            });

            // Sorts descending by CreatedTimestamp: if first was created at 10:00:00 and second at
            // 10:05:00, the comparison gives 300, so first is placed after second. The seconds are
            // truncated to int, so two squads created less than a second apart compare as equal
            // and keep no defined order.
            squads.Sort((first, second) => (int)(second.CreatedTimestamp - first.CreatedTimestamp).TotalSeconds);

            return squads.ToArray();
        }

        /// <summary>
        /// Runs four statements one after another on a single command, all sharing the one squad-id
        /// parameter added before the first; the parameter is never cleared between them, so each
        /// statement sees the same value.
        /// </summary>
        public void UncheckGroup(int squadDbID)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    // Bound once here and reused by all four CommandText assignments below; the
                    // row counts are not checked.
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), squadDbID);

                    command.CommandText = StoreTree.ClearTextFile(133467);
                    int rowAffected = command.ExecuteNonQuery();

                    command.CommandText = StoreTree.ClearTextFile(133534);
                    rowAffected = command.ExecuteNonQuery();

                    command.CommandText = StoreTree.ClearTextFile(133625);
                    rowAffected = command.ExecuteNonQuery();

                    command.CommandText = StoreTree.ClearTextFile(133718);
                    rowAffected = command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Saves a squad: inserts it when DbID is 0, otherwise updates the row with that DbID.
        /// </summary>
        public void UpdateMemory(ISquad squad)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    // These three parameters are added before the branch so both the insert and
                    // the update statement receive the guid, the converted creation time and the
                    // description.
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(133821), squad.Guid.ToString());
                    // The timestamp is written through PluginLoader.ClearOutline; AddNode and
                    // LoadPackage read the Int64 column back through PluginLoader.ClearTemplate.
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(133832), PluginLoader.ClearOutline(squad.CreatedTimestamp));
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(26169), squad.Description);

                    if (squad.DbID == 0)
                    {
                        command.CommandText = StoreTree.ClearTextFile(133867);
                        int rowAffected = command.ExecuteNonQuery();

                        command.Parameters.Clear();
                        // Writes the value from connection.ReduceMethod() into the passed object,
                        // so the caller's squad now carries its database id and a second save goes
                        // to the update branch.
                        squad.DbID = connection.ReduceMethod();
                    }
                    else
                    {
                        // Only the update branch binds the record id, added on top of the three
                        // shared parameters.
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), squad.DbID);
                        command.CommandText = StoreTree.ClearTextFile(134201);
                        int rowAffected = command.ExecuteNonQuery();
                        command.Parameters.Clear();
                    }
                }
            });
        }

        /// <summary>
        /// Reads the sessions for one squad and returns them as an array; an empty result gives an
        /// empty array.
        /// </summary>
        public ISquadSession[] ClearOutline(int squadDbID)
        {
            return this.database.UpdateMemory(delegate(SqliteConnection connection)
            {
                var sessions = new List<ISquadSession>();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = StoreTree.ClearTextFile(134591);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), squadDbID);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                var row = new SquadSession();

                                // Columns are found by name with GetOrdinal on every row, so the
                                // column order of the query does not matter, but a missing column
                                // throws and that row goes to the error handler.
                                row.DbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(13022)));
                                row.SessionID = reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(34122)));
                                row.ConfigID = reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(134922)));
                                row.TraceInterval = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(7281)));
                                // The stored integer is cast straight to CollectorRunningState
                                // with no range check.
                                row.RunningState = (CollectorRunningState)reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(134939)));

                                sessions.Add(row);
                            }
                            catch (Exception ex) { this.errorHandler(ex); }
                        }
                    }
                }

                return sessions;
            }).ToArray();
        }

        /// <summary>
        /// Writes one session with five parameters; the first statement is tried and, when it
        /// affects no rows, the second statement runs with the very same parameters, so one of the
        /// two records the session.
        /// </summary>
        public void ClearTemplate(ISquadSession session)
        {
            this.database.UncheckGroup(delegate(SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = StoreTree.ClearTextFile(134964);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(135396), session.ConfigID);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(135415), session.TraceInterval);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19892), session.SessionID);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), session.SquadDbID);
                    // RunningState is bound as the enum value itself; ClearOutline reads it back
                    // as an integer and casts it.
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(135444), session.RunningState);

                    // A result of 0 is the only case that triggers the second statement; any
                    // positive count skips it.
                    if (command.ExecuteNonQuery() == 0)
                    {
                        command.CommandText = StoreTree.ClearTextFile(135471);
                        command.ExecuteNonQuery();
                    }

                    command.Parameters.Clear();
                }
            });
        }

        /// <summary>
        /// Looks up a single squad by its guid string and returns null when no row matches.
        /// </summary>
        public ISquad LoadPackage(string guid)
        {
            return this.database.UpdateMemory(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = StoreTree.ClearTextFile(135875);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(133821), guid);

                    using (var reader = command.ExecuteReader())
                    {
                        // No row means null is returned from the delegate and so from the method;
                        // callers must handle it.
                        if (!reader.Read()) return null;

                        var squad = new Squad();

                        // read basic fields
                        squad.Guid = System.Guid.Parse(guid);
                        // Unlike AddNode there is no try here, so a failure mapping this row
                        // propagates to the caller instead of reaching the error handler.
                        squad.DbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(13022)));
                        squad.Description = reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(33489)));
                        // The Int64 column is converted with PluginLoader.ClearTemplate, matching
                        // the conversion used in AddNode.
                        squad.CreatedTimestamp = PluginLoader.ClearTemplate(reader.GetInt64(reader.GetOrdinal(StoreTree.ClearTextFile(33512))));

                        return squad;
                    }
                }
            });
        }

        /// <summary>
        /// Runs one statement bound to the given record id; the affected row count is ignored.
        /// </summary>
        public void OpenSelection(int dbID)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = StoreTree.ClearTextFile(136019);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), dbID);
                    int rowAffected = command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Runs two statements in turn, each bound to the same session id and squad id.
        /// </summary>
        public void IncreaseActivity(string sessionID, int squadDbID)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    {
                        command.CommandText = StoreTree.ClearTextFile(136100);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19892), sessionID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), squadDbID);

                        int rowAffected = command.ExecuteNonQuery();

                        // Clearing lets the second block add the same two parameter names again to
                        // an empty collection.
                        command.Parameters.Clear();
                    }

                    {
                        command.CommandText = StoreTree.ClearTextFile(136256);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19892), sessionID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), squadDbID);

                        int rowAffected = command.ExecuteNonQuery();

                        command.Parameters.Clear();
                    }
                }
            });
        }

        /// <summary>
        /// Saves a summary: inserts it when DbID is 0, otherwise updates the row with that DbID.
        /// </summary>
        public void UnregisterView(ISquadSummary summary)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(133821), summary.Guid.ToString());
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(26169), summary.Description);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), summary.SquadDbID);
                    // The boolean is stored as 1 or 0; SplitClient turns it back with an equality
                    // test against 1.
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(136424), summary.IsAllTargets ? 1 : 0);

                    if (summary.DbID == 0)
                    {
                        // create new record
                        command.CommandText = StoreTree.ClearTextFile(136451);
                        int rowAffected = command.ExecuteNonQuery();

                        command.Parameters.Clear();
                        // As with squads, the id from connection.ReduceMethod() is written into
                        // the caller's summary, which is what HidePage later needs as an entry's
                        // SummaryDbID.
                        summary.DbID = connection.ReduceMethod();
                    }
                    else
                    {
                        // update record
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), summary.DbID);
                        command.CommandText = StoreTree.ClearTextFile(136823);
                        int rowAffected = command.ExecuteNonQuery();
                        command.Parameters.Clear();
                    }
                }
            });
        }

        /// <summary>
        /// Reads the summaries of one squad, then reads entries and attaches each to its summary,
        /// returning the summaries as an array.
        /// </summary>
        public ISquadSummary[] SplitClient(int squadDbID)
        {
            return this.database.UpdateMemory(delegate (SqliteConnection connection)
            {
                var summaries = new List<ISquadSummary>();

                using (var command = connection.CreateCommand())
                {
                    {
                        // The squad-id parameter added next is never cleared, so it stays bound
                        // for the entry query below as well.
                        command.CommandText = StoreTree.ClearTextFile(137253);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), squadDbID);

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A row that fails to map is reported and left out, so any entries
                                // pointing at it will find no summary to join.
                                try
                                {
                                    // read basic fields
                                    var summary = new SquadSummary()
                                    {
                                        DbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(13022))),
                                        Guid = System.Guid.Parse(reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(33480)))),
                                        SquadDbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(137553))),
                                        Description = reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(33489))),
                                        IsAllTargets = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(62643))) == 1 ? true : false
                                    };

                                    // Summaries are collected first because the entry pass below
                                    // searches this list to place each entry.
                                    summaries.Add(summary);
                                } catch (Exception ex) { this.errorHandler(ex); }
                            }
                        }
                    }

                    // query entries
                    {
                        // Reuses the same command, keeping the squad-id parameter already bound
                        // from the first query.
                        command.CommandText = StoreTree.ClearTextFile(137568);

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                try
                                {
                                    var entry = new SquadSummaryEntry()
                                    {
                                        DbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(13022))),
                                        SummaryDbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(137766))),
                                        SquadDbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(137553))),
                                        SessionID = reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(34122))),
                                        HostID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(128486))),
                                    };

                                    // Finds the summary whose DbID equals the entry's SummaryDbID
                                    // with a linear search per entry; when none matches, the
                                    // null-conditional drops the entry silently. For example, an
                                    // entry with SummaryDbID 7 is added only if a summary with
                                    // DbID 7 was read above.
                                    summaries.FirstOrDefault(delegate (ISquadSummary candidate)
                                    {
                                        return candidate.DbID == entry.SummaryDbID;
                                    })?.Entries.Add(entry);
                                }
                                catch (Exception ex) { this.errorHandler(ex); }
                            }
                        }
                    }
                }

                return summaries;
            }).ToArray();
        }

        /// <summary>
        /// Runs two statements in turn, each bound to the same record id; parameters are cleared
        /// after each so the name can be added again.
        /// </summary>
        public void TestDirectory(int dbID)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = StoreTree.ClearTextFile(137785);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), dbID);
                    int rowAffected = command.ExecuteNonQuery();
                    command.Parameters.Clear();

                    command.CommandText = StoreTree.ClearTextFile(137868);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), dbID);
                    rowAffected = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
            });
        }

        /// <summary>
        /// Saves a summary entry: inserts it when DbID is 0, otherwise updates the row with that
        /// DbID.
        /// </summary>
        public void HidePage(ISquadSummaryEntry entry)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                // An entry must already point to a saved summary; a SummaryDbID of 0 throws before
                // any statement runs, so save the summary with UnregisterView first.
                if (entry.SummaryDbID == 0) throw new Exception(StoreTree.ClearTextFile(137975));

                using (var command = connection.CreateCommand())
                {
                    // Here each branch binds its own parameters instead of sharing them, and the
                    // update branch adds the entry's own id on top of the four insert values.
                    if (entry.DbID == 0)
                    {
                        // create new record
                        command.CommandText = StoreTree.ClearTextFile(138153);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(138487), entry.SummaryDbID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), entry.SquadDbID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19892), entry.SessionID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19913), entry.HostID);

                        int rowAffected = command.ExecuteNonQuery();

                        command.Parameters.Clear();
                        // Writes the new id into the caller's entry so the next save of it goes to
                        // the update branch.
                        entry.DbID = connection.ReduceMethod();
                    }
                    else
                    {
                        // update record
                        command.CommandText = StoreTree.ClearTextFile(138508);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), entry.DbID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(138487), entry.SummaryDbID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(134905), entry.SquadDbID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19892), entry.SessionID);
                        command.Parameters.AddWithValue(StoreTree.ClearTextFile(19913), entry.HostID);

                        int rowAffected = command.ExecuteNonQuery();
                        command.Parameters.Clear();
                    }
                }
            });
        }

        /// <summary>
        /// Runs one statement bound to the given record id; the affected row count is ignored.
        /// </summary>
        public void CheckTextFile(int dbID)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = StoreTree.ClearTextFile(138932);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19447), dbID);
                    int rowAffected = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
            });
        }

        /// <summary>
        /// Runs one statement keyed by the combination of summary id, session id and host id rather
        /// than by an entry's own DbID.
        /// </summary>
        public void LoadBitmap(int summaryDbID, string sessionID, int hostID)
        {
            this.database.UncheckGroup(delegate (SqliteConnection connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = StoreTree.ClearTextFile(139025);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(138487), summaryDbID);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19892), sessionID);
                    command.Parameters.AddWithValue(StoreTree.ClearTextFile(19913), hostID);
                    int rowAffected = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
            });
        }

        /// <summary>
        /// Reads every squad row into a list, unsorted; ReduceMethod does the ordering after the
        /// connection call returns.
        /// </summary>
        private List<ISquad> AddNode(SqliteConnection connection)
        {
            var squads = new List<ISquad>();

            using (var command = connection.CreateCommand())
            {
                command.CommandText = StoreTree.ClearTextFile(33292);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        try
                        {
                            var row = new Squad();

                            row.DbID = reader.GetInt32(reader.GetOrdinal(StoreTree.ClearTextFile(13022)));
                            // The stored guid text is parsed here, so a malformed value throws and
                            // the row is passed to the error handler and left out.
                            row.Guid = System.Guid.Parse(reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(33480))));
                            row.Description = reader.GetString(reader.GetOrdinal(StoreTree.ClearTextFile(33489)));
                            // Converts the Int64 column with PluginLoader.ClearTemplate, the
                            // counterpart of the PluginLoader.ClearOutline value written by
                            // UpdateMemory.
                            row.CreatedTimestamp = PluginLoader.ClearTemplate(reader.GetInt64(reader.GetOrdinal(StoreTree.ClearTextFile(33512))));

                            squads.Add(row);
                        }
                        catch (Exception ex) { this.errorHandler(ex); }
                    }
                }
            }

            // Returns the list even when empty; ReduceMethod then sorts it and returns an empty
            // array.
            return squads;
        }
    }
}
