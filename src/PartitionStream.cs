/*
 * Stores alert settings, host-mask and session-host bindings, and a capped action log in six
 * SQLite tables, and reads them back as objects. Every public method hands its work to the
 * connection group: writes and deletes pass an action to UncheckGroup, and reads pass a function
 * to UpdateMemory that returns a lazy iterator or a filled collection. Each save method has a
 * wrapper that takes no connection and an overload that takes one, so that several saves can share
 * one connection. On save, an object whose ID is 0 is inserted and gets its new ID written back;
 * any other ID updates the matching row. The constructor creates any missing tables before the
 * object is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Seldevel.Alerts;

namespace IxdaRex {
	public class PartitionStream : ContextAttribute {
		/// <summary>
		/// Supplies the SQLite connection for every operation; the class opens and closes no
		/// connection itself.
		/// </summary>
		GroupAttribute<SqliteConnection> connectionGroup;
		Action<Exception> errorHandler;

		public PartitionStream( GroupAttribute<SqliteConnection> connectionGroup, Action<Exception> errorHandler ) {
			this.connectionGroup = connectionGroup;
			this.errorHandler    = errorHandler;
			// Runs at construction, so that all six tables are present before the first save or
			// read.
			this.connectionGroup.UncheckGroup(CreateTables);
		}

		/// <summary>
		/// Creates the six alert tables where they are missing. A log row written with only its
		/// action id reads back with empty texts and zeros.
		/// </summary>
		void CreateTables( SqliteConnection connection ) {
			// CREATE TABLE IF NOT EXISTS leaves an existing table as it is, even if its columns
			// differ from this schema.
			using (var command = connection.CreateCommand()) {
				command.CommandText =
					"CREATE TABLE IF NOT EXISTS alerts (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT NOT NULL DEFAULT '', condition_id INTEGER NOT NULL DEFAULT 0, action_ids TEXT NOT NULL DEFAULT '');" +
					"CREATE TABLE IF NOT EXISTS alert_conditions (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT NOT NULL DEFAULT '', config_data TEXT NOT NULL DEFAULT '{}', condition_type TEXT NOT NULL DEFAULT '');" +
					"CREATE TABLE IF NOT EXISTS alert_actions (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT NOT NULL DEFAULT '', config_data TEXT NOT NULL DEFAULT '{}', action_type TEXT NOT NULL DEFAULT '', state_trigger INTEGER NOT NULL DEFAULT 0);" +
					"CREATE TABLE IF NOT EXISTS host_masks (id INTEGER PRIMARY KEY AUTOINCREMENT, alert_id INTEGER NOT NULL DEFAULT 0, ip_mask TEXT NOT NULL DEFAULT '');" +
					"CREATE TABLE IF NOT EXISTS session_host_alerts (id INTEGER PRIMARY KEY AUTOINCREMENT, alert_id INTEGER NOT NULL DEFAULT 0, session_id TEXT NOT NULL DEFAULT '', host_id INTEGER NOT NULL DEFAULT 0);" +
					"CREATE TABLE IF NOT EXISTS action_log (id INTEGER PRIMARY KEY AUTOINCREMENT, alert_id INTEGER NOT NULL DEFAULT 0, alert_action_id INTEGER NOT NULL DEFAULT 0, alert_action_type TEXT NOT NULL DEFAULT '', alert_condition_id INTEGER NOT NULL DEFAULT 0, session_id TEXT NOT NULL DEFAULT '', host_id INTEGER NOT NULL DEFAULT 0, timestamp INTEGER NOT NULL DEFAULT 0, condition_state INTEGER NOT NULL DEFAULT 0, action_desc TEXT NOT NULL DEFAULT '');";
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Saves a whole alert on one connection, in a fixed order: first the condition, then each
		/// action, then the alert. A new condition or action gets its ID during its own save, and
		/// the alert needs those IDs. For example, a new condition saved as 7 and actions saved as
		/// 3 and 4 give the alert condition_id 7 and action_ids "3,4".
		/// </summary>
		public void ReduceMethod( AlertComponentConfigBundle bundle ) {
			this.connectionGroup.UncheckGroup(connection => {
				ClearOutline(bundle.ConditionConfig, connection);
				foreach ( var action in bundle.ActionConfigs ) {
					ClearTemplate(action, connection);
				}
				// The IDs are copied only after the saves above, so new items carry their assigned
				// IDs and not 0.
				bundle.AlertConfig.ConditionID = bundle.ConditionConfig.ID;
				bundle.AlertConfig.ActionIDs   = bundle.ActionConfigs.Select(config => config.ID).ToList();
				LoadPackage(bundle.AlertConfig, connection);
			});
		}

		public void UncheckGroup( HostMaskAlertBinding binding ) {
			this.connectionGroup.UncheckGroup(connection => {
				UncheckGroup(binding, connection);
			});
		}

		/// <summary>
		/// An ID of 0 means a new row. Any other ID updates the row with that id; if there is no
		/// such row, nothing changes and the binding keeps its ID.
		/// </summary>
		public void UncheckGroup( HostMaskAlertBinding binding, SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				if ( binding.ID == 0 ) {
					command.CommandText = "INSERT INTO host_masks (alert_id, ip_mask) VALUES (@alert_id, @ip_mask);";
				} else {
					command.CommandText = "UPDATE host_masks SET alert_id=@alert_id, ip_mask=@ip_mask WHERE id=@id";
					command.Parameters.AddWithValue("@id", binding.ID);
				}
				command.Parameters.AddWithValue("@alert_id", binding.AlertID);
				// The mask is stored as the text from its ToString, and DisconnectLine turns that
				// text back into a mask through FunctionCollection.UnregisterView.
				command.Parameters.AddWithValue("@ip_mask", binding.IPMask.ToString());

				command.ExecuteNonQuery();
				command.Parameters.Clear();

				// Only an inserted binding takes the value from PartitionContext.ReduceMethod as
				// its ID; an updated one keeps its ID.
				if ( binding.ID == 0 ) {
					binding.ID = PartitionContext.ReduceMethod(connection);
				}
			}
		}

		public void UpdateMemory( SessionHostAlertBinding binding ) {
			this.connectionGroup.UncheckGroup(connection => {
				UpdateMemory(binding, connection);
			});
		}

		/// <summary>
		/// Uses the same insert-or-update rule as the host-mask save, with session_host_alerts as
		/// the table.
		/// </summary>
		public void UpdateMemory( SessionHostAlertBinding binding, SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				if ( binding.ID == 0 ) {
					command.CommandText = "INSERT INTO session_host_alerts (alert_id, session_id, host_id) VALUES (@alert_id, @session_id, @host_id);";
				} else {
					command.CommandText = "UPDATE session_host_alerts SET alert_id=@alert_id, session_id=@session_id, host_id=@host_id WHERE id=@id";
					command.Parameters.AddWithValue("@id", binding.ID);
				}
				command.Parameters.AddWithValue("@alert_id", binding.AlertID);
				command.Parameters.AddWithValue("@session_id", binding.SessionID);
				command.Parameters.AddWithValue("@host_id", binding.HostID);

				var affectedRows = command.ExecuteNonQuery();
				command.Parameters.Clear();

				if ( binding.ID == 0 ) {
					binding.ID = PartitionContext.ReduceMethod(connection);
				}
			}
		}

		public void LoadPackage( AlertConfig alert ) {
			this.connectionGroup.UncheckGroup(connection => {
				LoadPackage(alert, connection);
			});
		}

		/// <summary>
		/// Inserts when alert.ID is 0 and updates otherwise. The new ID is written back to the
		/// alert only after an insert.
		/// </summary>
		public void LoadPackage( AlertConfig alert, SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				if ( alert.ID == 0 ) {
					command.CommandText = "INSERT INTO alerts (name, condition_id, action_ids) VALUES (@name, @condition_id, @action_ids);";
				} else {
					command.CommandText = "UPDATE alerts SET name=@name, condition_id=@condition_id, action_ids=@action_ids WHERE id=@id";
					command.Parameters.AddWithValue("@id", alert.ID);
				}
				command.Parameters.AddWithValue("@name", alert.Name);
				command.Parameters.AddWithValue("@condition_id", alert.ConditionID);
				// The action IDs are stored as one comma-joined text, for example [3, 4] gives
				// "3,4" and an empty list gives "". CleanFile splits that text back into numbers.
				command.Parameters.AddWithValue("@action_ids", string.Join(",", alert.ActionIDs));

				var affectedRows = command.ExecuteNonQuery();
				command.Parameters.Clear();

				if ( alert.ID == 0 ) {
					alert.ID = PartitionContext.ReduceMethod(connection);
				}
			}
		}

		public void ClearTemplate( AlertActionConfig action ) {
			this.connectionGroup.UncheckGroup(connection => {
				ClearTemplate(action, connection);
			});
		}

		/// <summary>
		/// Saves an action by the same insert-or-update rule. ConfigData is stored as JSON text,
		/// and the state trigger is stored as its Value.
		/// </summary>
		public void ClearTemplate( AlertActionConfig action, SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				if ( action.ID == 0 ) {
					command.CommandText = "INSERT INTO alert_actions (name, config_data, action_type, state_trigger) VALUES (@name, @config_data, @action_type, @state_trigger);";
				} else {
					command.CommandText = "UPDATE alert_actions SET name=@name, config_data=@config_data, action_type=@action_type, state_trigger=@state_trigger WHERE id=@id;";
					command.Parameters.AddWithValue("@id", action.ID);
				}
				command.Parameters.AddWithValue("@name", action.Name);
				command.Parameters.AddWithValue("@config_data", action.ConfigData.ToString());
				command.Parameters.AddWithValue("@action_type", action.ActionType);
				command.Parameters.AddWithValue("@state_trigger", action.StateTrigger.Value);

				var affectedRows = command.ExecuteNonQuery();
				command.Parameters.Clear();

				if ( action.ID == 0 ) {
					action.ID = PartitionContext.ReduceMethod(connection);
				}
			}
		}

		public void ClearOutline( AlertConditionConfig condition ) {
			this.connectionGroup.UncheckGroup(connection => {
				ClearOutline(condition, connection);
			});
		}

		/// <summary>
		/// Saves a condition by the same insert-or-update rule; its ConfigData is stored as JSON
		/// text and parsed again by AddOptions.
		/// </summary>
		public void ClearOutline( AlertConditionConfig condition, SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				if ( condition.ID == 0 ) {
					command.CommandText = "INSERT INTO alert_conditions (name, config_data, condition_type) VALUES (@name, @config_data, @condition_type);";
				} else {
					command.CommandText = "UPDATE alert_conditions SET name=@name, config_data=@config_data, condition_type=@condition_type WHERE id=@id;";
					command.Parameters.AddWithValue("@id", condition.ID);
				}
				command.Parameters.AddWithValue("@name", condition.Name);
				command.Parameters.AddWithValue("@config_data", condition.ConfigData.ToString());
				command.Parameters.AddWithValue("@condition_type", condition.ConditionType);

				var affectedRows = command.ExecuteNonQuery();
				command.Parameters.Clear();

				if ( condition.ID == 0 ) {
					condition.ID = PartitionContext.ReduceMethod(connection);
				}
			}
		}

		/// <summary>
		/// Writes a log row with only alert_action_id set. Every other column takes its default
		/// from CreateTables. The row is not trimmed against any maximum, unlike rows from
		/// ReducePlugin.
		/// </summary>
		public void IncreaseActivity( string actionId ) {
			this.connectionGroup.UncheckGroup(connection => {
				using (var command = connection.CreateCommand()) {
					command.CommandText = "INSERT INTO action_log (alert_action_id) values (@action_id);";
					var idParam = command.Parameters.AddWithValue("@action_id", actionId);
					command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
			});
		}

		/// <summary>
		/// Deletes only the action row. Its ID stays in the action_ids text of any alert that lists
		/// it.
		/// </summary>
		public void UnregisterView( string actionId ) {
			this.connectionGroup.UncheckGroup(connection => {
				using (var command = connection.CreateCommand()) {
					command.CommandText = "DELETE FROM alert_actions WHERE id=@action_id;";
					var idParam = command.Parameters.AddWithValue("@action_id", actionId);
					command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
			});
		}

		/// <summary>
		/// Deletes only the condition row; any alert's condition_id that points to it is left
		/// unchanged.
		/// </summary>
		public void HidePage( string conditionId ) {
			this.connectionGroup.UncheckGroup(connection => {
				using (var command = connection.CreateCommand()) {
					command.CommandText = "DELETE FROM alert_conditions WHERE id=@condition_id;";
					var idParam = command.Parameters.AddWithValue("@condition_id", conditionId);
					command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
			});
		}

		/// <summary>
		/// Deletes only the alerts row. Host masks for the alert are deleted separately by
		/// TestDirectory, and session-host bindings and log rows are not deleted here.
		/// </summary>
		public void LoadBitmap( string alertId ) {
			this.connectionGroup.UncheckGroup(connection => {
				using (var command = connection.CreateCommand()) {
					command.CommandText = "DELETE FROM alerts WHERE id=@alert_id;";
					command.Parameters.AddWithValue("@alert_id", alertId);
					command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
			});
		}

		/// <summary>
		/// Deletes every host mask whose alert_id matches, so one call can remove many rows or
		/// none.
		/// </summary>
		public void TestDirectory( string alertId ) {
			this.connectionGroup.UncheckGroup(connection => {
				using (var command = connection.CreateCommand()) {
					command.CommandText = "DELETE FROM host_masks WHERE alert_id=@alert_id;";
					var idParam = command.Parameters.AddWithValue("@alert_id", alertId);
					var affectedRows = command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
			});
		}

		public IEnumerable<HostMaskAlertBinding> DisconnectLine() {
			return connectionGroup.UpdateMemory(DisconnectLine);
		}

		/// <summary>
		/// Is an iterator, so the command and reader open on the first MoveNext and are disposed
		/// when enumeration ends or the enumerator is disposed. The connection must stay usable
		/// until then.
		/// </summary>
		IEnumerable<HostMaskAlertBinding> DisconnectLine( SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM host_masks;";
				using (var reader = command.ExecuteReader()) {
					// Ordinals are looked up once before the loop, so the columns are found by
					// name and not by position in SELECT *.
					var idOrdinal      = reader.GetOrdinal("id");
					var alertIDOrdinal     = reader.GetOrdinal("alert_id");
					var hostMaskOrdinal = reader.GetOrdinal("ip_mask");
					while (reader.Read()) {
						var item = new HostMaskAlertBinding() {
							ID     = reader.GetInt32(idOrdinal),
							AlertID = reader.GetInt32(alertIDOrdinal),
							IPMask = FunctionCollection.UnregisterView(reader.GetString(hostMaskOrdinal))
						};
						yield return item;
					}
				}
			}
		}

		public IEnumerable<SessionHostAlertBinding> GenerateFile() {
			return connectionGroup.UpdateMemory(GenerateFile);
		}

		/// <summary>
		/// Reads all session-host bindings lazily, in the same way as DisconnectLine.
		/// </summary>
		IEnumerable<SessionHostAlertBinding> GenerateFile( SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM session_host_alerts;";
				using (var reader = command.ExecuteReader()) {
					var idOrdinal      = reader.GetOrdinal("id");
					var alertIDOrdinal     = reader.GetOrdinal("alert_id");
					var sessionIDOrdinal   = reader.GetOrdinal("session_id");
					var hostIDOrdinal      = reader.GetOrdinal("host_id");
					while (reader.Read()) {
						var item = new SessionHostAlertBinding() {
							ID     = reader.GetInt32(idOrdinal),
							AlertID = reader.GetInt32(alertIDOrdinal),
							SessionID = reader.GetString(sessionIDOrdinal),
							HostID = reader.GetInt32(hostIDOrdinal),
						};
						yield return item;
					}
				}
			}
		}

		public IEnumerable<AlertConfig> CleanFile() {
			return connectionGroup.UpdateMemory(CleanFile);
		}

		/// <summary>
		/// Reads all alerts lazily. The ActionIDs list is rebuilt from the comma-joined action_ids
		/// text written by LoadPackage.
		/// </summary>
		IEnumerable<AlertConfig> CleanFile( SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM alerts;";
				using (var reader = command.ExecuteReader()) {
					var idOrdinal     = reader.GetOrdinal("id");
					var nameOrdinal       = reader.GetOrdinal("name");
					var conditionIDOrdinal = reader.GetOrdinal("condition_id");
					var actionIDsOrdinal  = reader.GetOrdinal("action_ids");
					while (reader.Read()) {
						var item = new AlertConfig() {
							ID = reader.GetInt32(idOrdinal),
							Name = reader.GetString(nameOrdinal),
							ConditionID = reader.GetInt32(conditionIDOrdinal),
						};
						// With RemoveEmptyEntries, an empty text gives an empty list and not a
						// parse error; "3,4" gives [3, 4]. A piece that is not a whole number
						// makes int.Parse throw while enumerating.
						item.ActionIDs.AddRange(
							reader.GetString(actionIDsOrdinal)
							.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries)
							.Select(value => int.Parse(value))
						);
						yield return item;
					}
				}
			}
		}

		public IEnumerable<AlertConditionConfig> AddOptions() {
			return connectionGroup.UpdateMemory(AddOptions);
		}

		/// <summary>
		/// Reads all conditions lazily. The column default '{}' parses to an empty JObject, but
		/// text that is not a JSON object makes JObject.Parse throw.
		/// </summary>
		IEnumerable<AlertConditionConfig> AddOptions( SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM alert_conditions;";
				using (var reader = command.ExecuteReader()) {
					var conditionIDOrdinal       = reader.GetOrdinal("id");
					var nameOrdinal              = reader.GetOrdinal("name");
					var configDataOrdinal        = reader.GetOrdinal("config_data");
					var conditionTypeOrdinal        = reader.GetOrdinal("condition_type");
					while (reader.Read()) {
						var item = new AlertConditionConfig {
							Name = reader.GetString(nameOrdinal),
							ConfigData = JObject.Parse(reader.GetString(configDataOrdinal)),
							ConditionType = reader.GetString(conditionTypeOrdinal),
							ID = reader.GetInt32(conditionIDOrdinal)
						};
						yield return item;
					}
				}
			}
		}

		public IEnumerable<AlertActionConfig> SearchSelection() {
			return connectionGroup.UpdateMemory(SearchSelection);
		}

		/// <summary>
		/// Reads all actions lazily. The stored state_trigger is read as a 16-bit value and given
		/// to Enumeration.FromValueOrFirst to rebuild the ConditionStateTrigger.
		/// </summary>
		IEnumerable<AlertActionConfig> SearchSelection ( SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM alert_actions;";
				using (var reader = command.ExecuteReader()) {
					var actionIDOrdinal       = reader.GetOrdinal("id");
					var nameOrdinal           = reader.GetOrdinal("name");
					var configDataOrdinal     = reader.GetOrdinal("config_data");
					var actionTypeOrdinal     = reader.GetOrdinal("action_type");
					var stateTriggerOrdinal   = reader.GetOrdinal("state_trigger");
					while (reader.Read()) {
						var item = new AlertActionConfig {
							ID = reader.GetInt32(actionIDOrdinal),
							Name = reader.GetString(nameOrdinal),
							ConfigData = JObject.Parse(reader.GetString(configDataOrdinal)),
							ActionType = reader.GetString(actionTypeOrdinal),
							StateTrigger = Seldevel.Utils.Enumeration.FromValueOrFirst<ConditionStateTrigger>(reader.GetInt16(stateTriggerOrdinal))
						};
						yield return item;
					}
				}
			}
		}

		public AlertConfigCollections SplitClient() {
			return connectionGroup.UpdateMemory(LoadCollections);
		}

		/// <summary>
		/// Fills all five lists on one connection, in order. Each AddRange runs its iterator to the
		/// end and disposes its reader before the next query starts.
		/// </summary>
		AlertConfigCollections LoadCollections( SqliteConnection connection ) {
			var result = new AlertConfigCollections();
			result.HostMaskAlertBindings.AddRange(DisconnectLine(connection));
			result.SessionHostAlertBindings.AddRange(GenerateFile(connection));
			result.AlertConfigs.AddRange(CleanFile(connection));
			result.ConditionConfigs.AddRange(AddOptions(connection));
			result.ActionsConfigs.AddRange(SearchSelection(connection));
			return result;
		}

		/// <summary>
		/// Adds one log entry and then trims the log, both on the same connection. Because the trim
		/// runs after the insert, the new row counts toward maxEntries.
		/// </summary>
		public void ReducePlugin( AlertLogEntry entry, int maxEntries ) {
			this.connectionGroup.UncheckGroup(connection => {
				using (var command = connection.CreateCommand()) {
					command.CommandText = "INSERT INTO action_log (alert_id, alert_action_id, alert_action_type, alert_condition_id, session_id, host_id, timestamp, condition_state, action_desc) VALUES (@alert_id, @alert_action_id, @alert_action_type, @alert_condition_id, @session_id, @host_id, @timestamp, @condition_state, @action_desc);";
					var alertIDParam = command.Parameters.AddWithValue("@alert_id", entry.AlertID);
					var alertActionIDParam = command.Parameters.AddWithValue("@alert_action_id", entry.AlertActionID);
					var alertActionTypeParam = command.Parameters.AddWithValue("@alert_action_type", entry.AlertActionType);
					var alertConditionIDParam = command.Parameters.AddWithValue("@alert_condition_id", entry.AlertConditionID);
					var sessionIDParam = command.Parameters.AddWithValue("@session_id", entry.SessionID);
					var hostIDParam = command.Parameters.AddWithValue("@host_id", entry.HostID);
					// The timestamp is stored as the integer from PluginLoader.ClearOutline, and
					// IncreaseAddin reads it back through PluginLoader.ClearTemplate.
					var timestampParam = command.Parameters.AddWithValue("@timestamp", PluginLoader.ClearOutline(entry.Timestamp));
					var conditionStateParam = command.Parameters.AddWithValue("@condition_state", entry.ConditionState);
					// A null description becomes an empty string, because action_desc is declared
					// NOT NULL.
					var descParam = command.Parameters.AddWithValue("@action_desc", entry.ActionDesc ?? string.Empty);
					var affectedRows = command.ExecuteNonQuery();
					command.Parameters.Clear();
					// Keeps only the maxEntries rows with the highest ids and deletes the rest.
					// For example, with maxEntries 100 and 101 rows, the row with the lowest id is
					// deleted. maxEntries is an int written into the SQL text; 0 deletes every
					// row, and a negative value means no limit in SQLite, so nothing is deleted.
					command.CommandText = string.Format("DELETE FROM action_log WHERE id NOT IN (SELECT id FROM action_log ORDER BY id DESC LIMIT {0})", maxEntries);
					affectedRows = command.ExecuteNonQuery();
				}
			});
		}

		public IEnumerable<AlertLogEntry> IncreaseAddin() {
			return connectionGroup.UpdateMemory(IncreaseAddin);
		}

		/// <summary>
		/// Reads every log row lazily, in no stated order, since the query has no ORDER BY.
		/// </summary>
		IEnumerable<AlertLogEntry> IncreaseAddin( SqliteConnection connection ) {
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM action_log;";
				using (var reader = command.ExecuteReader()) {
					var idOrdinal      = reader.GetOrdinal("id");
					var alertIDOrdinal     = reader.GetOrdinal("alert_id");
					var alertActionIDOrdinal = reader.GetOrdinal("alert_action_id");
					var alertActionTypeOrdinal = reader.GetOrdinal("alert_action_type");
					var alertConditionIDOrdinal = reader.GetOrdinal("alert_condition_id");
					var sessionIDOrdinal   = reader.GetOrdinal("session_id");
					var hostIDOrdinal      = reader.GetOrdinal("host_id");
					var timestampOrdinal   = reader.GetOrdinal("timestamp");
					var conditionStateOrdinal = reader.GetOrdinal("condition_state");
					var actionDescOrdinal  = reader.GetOrdinal("action_desc");
					while (reader.Read()) {
						var item = new AlertLogEntry() {
							ID     = reader.GetInt32(idOrdinal),
							AlertID = reader.GetInt32(alertIDOrdinal),
							AlertActionID = reader.GetInt32(alertActionIDOrdinal),
							AlertActionType = reader.GetString(alertActionTypeOrdinal),
							AlertConditionID = reader.GetInt32(alertConditionIDOrdinal),
							SessionID = reader.GetString(sessionIDOrdinal),
							HostID = reader.GetInt32(hostIDOrdinal),
							Timestamp = PluginLoader.ClearTemplate(reader.GetInt64(timestampOrdinal)),
							ConditionState = (ConditionTriggeredState)reader.GetInt32(conditionStateOrdinal),
							ActionDesc = reader.GetString(actionDescOrdinal),
						};
						yield return item;
					}
				}
			}
		}
	}
}
