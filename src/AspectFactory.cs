/*
 * Keeps a SQLite database for sessions: it opens the file, builds or upgrades the schema, and runs
 * one background writer that commits queued persist actions in batches. BatchBuildDirectory opens
 * a single connection and may run the creation steps (statements, version stamp, tables, indexes).
 * AttachCondition then runs the numbered upgrade chain, builds three stores and starts the writer
 * task. Callers queue work with GenerateFile; on each wake-up the writer drains PendingWork into
 * one transaction, raises SplitClient for newly persisted sessions and calls QuoteMenu once per
 * affected session. Read and delete methods hand small callback objects to Connections. Dispose
 * cancels and wakes the writer, which stops at its cancellation check after handling the queued
 * batch.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Seldevel.Controller;
using Seldevel.Persistence;

namespace IxdaRex
{
	public partial class AspectFactory : DatabaseDictionary, IDisposable
	{
		/// <summary>
		/// Describes one index to create: a table, its ordered key columns and whether it is
		/// unique. QuoteMenu and upgrade steps 11 and 12 turn each instance into a CREATE statement
		/// by formatting Table and Columns.
		/// </summary>
		private class SelectionSet
		{
			private string TableName;

			private bool IsUnique;

			/// <summary>
			/// Readonly and created with the instance, so the static constructor fills it through
			/// collection initializers rather than by assignment; Columns exposes this same list.
			/// </summary>
			private readonly List<string> ColumnList = new();

			public string Table
			{
				get
				{
					return TableName;
				}
				set
				{
					TableName = value;
				}
			}

			public List<string> Columns => ColumnList;

			public bool Unique
			{
				get
				{
					return IsUnique;
				}
				set
				{
					IsUnique = value;
				}
			}
		}

		/// <summary>
		/// One unit of queued work. GenerateFile creates it, PendingWork carries it to the writer
		/// thread, and ControlResolver runs PersistTraceAction and reads NewlyPersisted and
		/// SessionStorage.
		/// </summary>
		private class MemoryDictionary
		{
			/// <summary>
			/// Invoked with the writer's open connection while the batch transaction is active, so
			/// whatever it writes commits or rolls back together with the rest of the batch.
			/// </summary>
			private EmulatorResolver PersistAction;

			/// <summary>
			/// Used both to collect the session id of newly persisted work and as the grouping key
			/// that makes the writer call QuoteMenu at most once per session in each batch.
			/// </summary>
			private ProcessStack Session;

			/// <summary>
			/// When true, the writer adds this session's id to the list that raises SplitClient
			/// after the batch commits.
			/// </summary>
			private bool IsNew;

			public EmulatorResolver PersistTraceAction
			{
				get
				{
					return PersistAction;
				}
				set
				{
					PersistAction = value;
				}
			}

			public ProcessStack SessionStorage
			{
				get
				{
					return Session;
				}
				set
				{
					Session = value;
				}
			}

			public bool NewlyPersisted
			{
				get
				{
					return IsNew;
				}
				set
				{
					IsNew = value;
				}
			}
		}

		/// <summary>
		/// Only the writer loop reads this, after it finishes a batch; Dispose sets it and also
		/// sets WorkQueued so a writer blocked in Wait can reach the check.
		/// </summary>
		private CancellationTokenSource Cancellation = new();

		/// <summary>
		/// Receives exceptions reported by the writer loop, by per-row read failures and by the
		/// three stores. Callers subscribe through the ReduceMethod event.
		/// </summary>
		private Action<Exception> ErrorHandler;

		private StoreProvider SplitClientHandler;

		private StoreProvider ReducePluginHandler;

		private OutlineInvoker IncreaseAddinHandler;

		/// <summary>
		/// Filled by GenerateFile from any thread and drained only by the writer loop.
		/// ConcurrentQueue lets producers and the single consumer run without a lock.
		/// </summary>
		private ConcurrentQueue<MemoryDictionary> PendingWork = new();

		/// <summary>
		/// Starts unset. GenerateFile and Dispose set it; the writer waits on it and resets it
		/// before it drains the queue, so an item enqueued during the drain still sets it again for
		/// the next round.
		/// </summary>
		private ManualResetEventSlim WorkQueued = new(initialState: false);

		/// <summary>
		/// Static and shared by every instance. After the static constructor it also holds the
		/// LaterIndexes entries, so fresh creation builds every index.
		/// </summary>
		private static readonly List<SelectionSet> Indexes;

		private static readonly List<SelectionSet> LaterIndexes;

		/// <summary>
		/// Maps table name to column definitions; TestActivity joins each array into one CREATE
		/// statement. Static, so it is built once per process and shared by all instances.
		/// </summary>
		private static readonly Dictionary<string, string[]> Tables;

		private static readonly Dictionary<string, string[]> LaterTables;

		private Action OnWriterStarted;

		/// <summary>
		/// Off unless a caller sets ManualWalCheckpointsEnabled; QuoteLine returns at once while it
		/// is false.
		/// </summary>
		private bool ManualWalCheckpoints;

		private GroupAttribute<SqliteConnection> Connections;

		private ContextAttribute AlertConfigStore;

		private ImageSerializer SquadStore;

		private ResourceSerializer AggregateSampleRequestStore;

		/// <summary>
		/// The upgrade chain's last step leaves num at 16, and JoinSymbol stamps this value, so
		/// both must agree with it; a database that reports a higher version is refused.
		/// </summary>
		private const int SchemaVersion = 16;

		/// <summary>
		/// Binds to the C function sqlite3_libversion in the native sqlite3 library. It returns a
		/// pointer to a constant string owned by SQLite, which AddOptions converts.
		/// </summary>
		[DllImport("sqlite3", EntryPoint = "sqlite3_libversion")]
		private static extern nint CleanFile();

		/// <summary>
		/// Builds the static schema description once. The later tables and indexes are built as
		/// separate collections first and then merged in, so the upgrade path can create just those
		/// while fresh creation creates everything.
		/// </summary>
		static AspectFactory()
		{
			Indexes = new List<SelectionSet>
			{
				new SelectionSet
				{
					Table = ImageStream.ReduceMethod(38918),
					Columns = { ImageStream.ReduceMethod(38929) }
				},
				new SelectionSet
				{
					Table = ImageStream.ReduceMethod(38944),
					Columns = { ImageStream.ReduceMethod(38965) }
				},
				new SelectionSet
				{
					Table = ImageStream.ReduceMethod(38976),
					Columns =
					{
						ImageStream.ReduceMethod(38929),
						ImageStream.ReduceMethod(38989)
					}
				},
				new SelectionSet
				{
					Table = ImageStream.ReduceMethod(39010),
					Columns =
					{
						ImageStream.ReduceMethod(38929),
						ImageStream.ReduceMethod(39031)
					}
				}
			};
			// Indexes introduced by a later schema step. They are also appended to
			// Indexes below, so a fresh database gets them from QuoteMenu while an
			// upgraded one gets them in step 11.
			LaterIndexes = new List<SelectionSet>
			{
				new SelectionSet
				{
					Table = ImageStream.ReduceMethod(39048),
					Columns =
					{
						ImageStream.ReduceMethod(34122),
						ImageStream.ReduceMethod(39093)
					},
					Unique = true
				},
				new SelectionSet
				{
					Table = ImageStream.ReduceMethod(39118),
					Columns =
					{
						ImageStream.ReduceMethod(39157),
						ImageStream.ReduceMethod(39204)
					},
					Unique = true
				},
				new SelectionSet
				{
					Table = ImageStream.ReduceMethod(39223),
					Columns =
					{
						ImageStream.ReduceMethod(39262),
						ImageStream.ReduceMethod(39303)
					},
					Unique = true
				}
			};
			// dictionary is reused as the builder: first for Tables, then, after a new instance is
			// assigned, for LaterTables. The numbered aliases all point at whichever instance is
			// current.
			Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();
			Dictionary<string, string[]> dictionary2 = dictionary;
			string @string = ImageStream.ReduceMethod(39320);
			string[] obj = new string[13]
			{
				ImageStream.ReduceMethod(39337),
				ImageStream.ReduceMethod(39410),
				ImageStream.ReduceMethod(39447),
				ImageStream.ReduceMethod(39492),
				ImageStream.ReduceMethod(39521),
				ImageStream.ReduceMethod(39606),
				ImageStream.ReduceMethod(39691),
				ImageStream.ReduceMethod(39774),
				ImageStream.ReduceMethod(39803),
				ImageStream.ReduceMethod(39834),
				ImageStream.ReduceMethod(39915),
				ImageStream.ReduceMethod(39978),
				ImageStream.ReduceMethod(40057)
			};
			string[] array = obj;
			// Dictionary.Add throws on a duplicate key. Inside a static constructor that would
			// surface as a TypeInitializationException and make the type unusable, so each table
			// name may appear only once.
			dictionary2.Add(@string, array);
			Dictionary<string, string[]> dictionary3 = dictionary;
			string string2 = ImageStream.ReduceMethod(38976);
			string[] obj2 = new string[4]
			{
				ImageStream.ReduceMethod(39337),
				ImageStream.ReduceMethod(40110),
				ImageStream.ReduceMethod(40141),
				ImageStream.ReduceMethod(40178)
			};
			array = obj2;
			dictionary3.Add(string2, array);
			Dictionary<string, string[]> dictionary4 = dictionary;
			string string3 = ImageStream.ReduceMethod(39010);
			string[] obj3 = new string[5]
			{
				ImageStream.ReduceMethod(39337),
				ImageStream.ReduceMethod(40110),
				ImageStream.ReduceMethod(40209),
				ImageStream.ReduceMethod(40236),
				ImageStream.ReduceMethod(40271)
			};
			array = obj3;
			dictionary4.Add(string3, array);
			Dictionary<string, string[]> dictionary5 = dictionary;
			string string4 = ImageStream.ReduceMethod(38944);
			string[] obj4 = new string[3]
			{
				ImageStream.ReduceMethod(40209),
				ImageStream.ReduceMethod(40300),
				ImageStream.ReduceMethod(40325)
			};
			array = obj4;
			dictionary5.Add(string4, array);
			Dictionary<string, string[]> dictionary6 = dictionary;
			string string5 = ImageStream.ReduceMethod(38918);
			string[] obj5 = new string[7]
			{
				ImageStream.ReduceMethod(39337),
				ImageStream.ReduceMethod(40110),
				ImageStream.ReduceMethod(40348),
				ImageStream.ReduceMethod(40363),
				ImageStream.ReduceMethod(40380),
				ImageStream.ReduceMethod(40413),
				ImageStream.ReduceMethod(40460)
			};
			array = obj5;
			dictionary6.Add(string5, array);
			Dictionary<string, string[]> dictionary7 = dictionary;
			string string6 = ImageStream.ReduceMethod(40539);
			string[] obj6 = new string[7]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(40629),
				ImageStream.ReduceMethod(40682),
				ImageStream.ReduceMethod(40727),
				ImageStream.ReduceMethod(40754),
				ImageStream.ReduceMethod(40795),
				ImageStream.ReduceMethod(40830)
			};
			array = obj6;
			dictionary7.Add(string6, array);
			Dictionary<string, string[]> dictionary8 = dictionary;
			string string7 = ImageStream.ReduceMethod(40861);
			string[] obj7 = new string[10]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(40878),
				ImageStream.ReduceMethod(40927),
				ImageStream.ReduceMethod(40988),
				ImageStream.ReduceMethod(41047),
				ImageStream.ReduceMethod(41114),
				ImageStream.ReduceMethod(40413),
				ImageStream.ReduceMethod(41161),
				ImageStream.ReduceMethod(41216),
				ImageStream.ReduceMethod(41279)
			};
			array = obj7;
			dictionary8.Add(string7, array);
			Dictionary<string, string[]> dictionary9 = dictionary;
			string string8 = ImageStream.ReduceMethod(41328);
			string[] obj8 = new string[4]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(41353),
				ImageStream.ReduceMethod(41390),
				ImageStream.ReduceMethod(41447)
			};
			array = obj8;
			dictionary9.Add(string8, array);
			Dictionary<string, string[]> dictionary10 = dictionary;
			string string9 = ImageStream.ReduceMethod(41494);
			string[] obj9 = new string[4]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(41353),
				ImageStream.ReduceMethod(41537),
				ImageStream.ReduceMethod(41586)
			};
			array = obj9;
			dictionary10.Add(string9, array);
			Dictionary<string, string[]> dictionary11 = dictionary;
			string string10 = ImageStream.ReduceMethod(41641);
			string[] obj10 = new string[5]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(41353),
				ImageStream.ReduceMethod(41537),
				ImageStream.ReduceMethod(41678),
				ImageStream.ReduceMethod(41727)
			};
			array = obj10;
			dictionary11.Add(string10, array);
			Dictionary<string, string[]> dictionary12 = dictionary;
			string string11 = ImageStream.ReduceMethod(41786);
			string[] obj11 = new string[3]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(40878),
				ImageStream.ReduceMethod(41821)
			};
			array = obj11;
			dictionary12.Add(string11, array);
			Dictionary<string, string[]> dictionary13 = dictionary;
			string string12 = ImageStream.ReduceMethod(41862);
			string[] obj12 = new string[4]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(40878),
				ImageStream.ReduceMethod(41114),
				ImageStream.ReduceMethod(40413)
			};
			array = obj12;
			dictionary13.Add(string12, array);
			Dictionary<string, string[]> dictionary14 = dictionary;
			string string13 = ImageStream.ReduceMethod(41897);
			string[] obj13 = new string[4]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(41910),
				ImageStream.ReduceMethod(41947),
				ImageStream.ReduceMethod(42016)
			};
			array = obj13;
			dictionary14.Add(string13, array);
			Dictionary<string, string[]> dictionary15 = dictionary;
			string string14 = ImageStream.ReduceMethod(42067);
			string[] obj14 = new string[6]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(41114),
				ImageStream.ReduceMethod(42094),
				ImageStream.ReduceMethod(42143),
				ImageStream.ReduceMethod(42188),
				ImageStream.ReduceMethod(42249)
			};
			array = obj14;
			dictionary15.Add(string14, array);
			Dictionary<string, string[]> dictionary16 = dictionary;
			string string15 = ImageStream.ReduceMethod(42308);
			string[] obj15 = new string[5]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(41910),
				ImageStream.ReduceMethod(42094),
				ImageStream.ReduceMethod(42016),
				ImageStream.ReduceMethod(42337)
			};
			array = obj15;
			dictionary16.Add(string15, array);
			Dictionary<string, string[]> dictionary17 = dictionary;
			string string16 = ImageStream.ReduceMethod(42396);
			string[] obj16 = new string[5]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(42435),
				ImageStream.ReduceMethod(42094),
				ImageStream.ReduceMethod(41114),
				ImageStream.ReduceMethod(40413)
			};
			array = obj16;
			dictionary17.Add(string16, array);
			// Tables keeps this instance; the assignment below gives dictionary a fresh instance,
			// so the later entries do not go into Tables until the merge loop.
			Tables = dictionary;
			// Tables introduced by a later schema step. Upgrade step 9 creates them from this
			// dictionary, and they are also merged into Tables so fresh creation builds
			// them too.
			dictionary = new Dictionary<string, string[]>();
			Dictionary<string, string[]> dictionary31 = dictionary;
			string string30 = ImageStream.ReduceMethod(39048);
			string[] obj30 = new string[3]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(40629),
				ImageStream.ReduceMethod(42488)
			};
			array = obj30;
			dictionary31.Add(string30, array);
			Dictionary<string, string[]> dictionary32 = dictionary;
			string string31 = ImageStream.ReduceMethod(39118);
			string[] obj31 = new string[3]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(42547),
				ImageStream.ReduceMethod(42600)
			};
			array = obj31;
			dictionary32.Add(string31, array);
			Dictionary<string, string[]> dictionary33 = dictionary;
			string string32 = ImageStream.ReduceMethod(39223);
			string[] obj32 = new string[11]
			{
				ImageStream.ReduceMethod(40556),
				ImageStream.ReduceMethod(42681),
				ImageStream.ReduceMethod(42738),
				ImageStream.ReduceMethod(42795),
				ImageStream.ReduceMethod(42852),
				ImageStream.ReduceMethod(42905),
				ImageStream.ReduceMethod(42958),
				ImageStream.ReduceMethod(43017),
				ImageStream.ReduceMethod(43090),
				ImageStream.ReduceMethod(43131),
				ImageStream.ReduceMethod(43182)
			};
			array = obj32;
			dictionary33.Add(string32, array);
			LaterTables = dictionary;
			// Copies every later table into Tables with Add, so a name in LaterTables that matches
			// one already in Tables would throw during type initialization.
			foreach (KeyValuePair<string, string[]> element in LaterTables)
			{
				Tables.Add(element.Key, element.Value);
			}
			// The same SelectionSet objects now sit in both lists; a change to one through either
			// list shows in both.
			foreach (SelectionSet index in LaterIndexes)
			{
				Indexes.Add(index);
			}
		}

		/// <summary>
		/// Only stores the connection group and callback. Schema work and the writer thread start
		/// in AttachCondition, which BatchBuildDirectory calls after this constructor.
		/// </summary>
		public AspectFactory(GroupAttribute<SqliteConnection> database, Action onWriterStarted = null)
		{
			Connections = database;
			OnWriterStarted = onWriterStarted;
		}

		private AspectFactory()
		{
		}

		/// <summary>
		/// Passes the native pointer from CleanFile together with -1 to
		/// ActivityConverter.ReduceMethod and returns its string result.
		/// </summary>
		public static string AddOptions()
		{
			return ActivityConverter.ReduceMethod(CleanFile(), -1);
		}

		/// <summary>
		/// Event accessors that avoid a lock: each one reads ErrorHandler, builds a combined or
		/// reduced delegate and publishes it with CompareExchange only if the field still holds the
		/// value read, retrying otherwise.
		/// </summary>
		public event Action<Exception> ReduceMethod
		{
			add
			{
				Action<Exception> action = ErrorHandler;
				Action<Exception> action2;
				do
				{
					action2 = action;
					Action<Exception> value2 = (Action<Exception>)Delegate.Combine(action2, value);
					// CompareExchange returns the value it found. When another thread changed the
					// field in between, that value differs from action2 and the loop retries with
					// it, so a concurrent add or remove is never lost.
					action = Interlocked.CompareExchange(ref ErrorHandler, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<Exception> action = ErrorHandler;
				Action<Exception> action2;
				do
				{
					action2 = action;
					Action<Exception> value2 = (Action<Exception>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref ErrorHandler, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// Raised by the writer, once for each session id whose queued work was marked
		/// NewlyPersisted, after the batch commits. A handler that throws is reported to
		/// ErrorHandler, and the other ids are still raised.
		/// </summary>
		public event StoreProvider SplitClient
		{
			add
			{
				StoreProvider storeProvider = SplitClientHandler;
				StoreProvider storeProvider2;
				do
				{
					storeProvider2 = storeProvider;
					StoreProvider value2 = (StoreProvider)Delegate.Combine(storeProvider2, value);
					storeProvider = Interlocked.CompareExchange(ref SplitClientHandler, value2, storeProvider2);
				}
				while ((object)storeProvider != storeProvider2);
			}
			remove
			{
				StoreProvider storeProvider = SplitClientHandler;
				StoreProvider storeProvider2;
				do
				{
					storeProvider2 = storeProvider;
					StoreProvider value2 = (StoreProvider)Delegate.Remove(storeProvider2, value);
					storeProvider = Interlocked.CompareExchange(ref SplitClientHandler, value2, storeProvider2);
				}
				while ((object)storeProvider != storeProvider2);
			}
		}

		/// <summary>
		/// Raised by LoadBitmap with the session id after its rows have been removed through
		/// SaveStore. It is not wrapped in a catch, so a handler exception reaches the caller of
		/// LoadBitmap.
		/// </summary>
		public event StoreProvider ReducePlugin
		{
			add
			{
				StoreProvider storeProvider = ReducePluginHandler;
				StoreProvider storeProvider2;
				do
				{
					storeProvider2 = storeProvider;
					StoreProvider value2 = (StoreProvider)Delegate.Combine(storeProvider2, value);
					storeProvider = Interlocked.CompareExchange(ref ReducePluginHandler, value2, storeProvider2);
				}
				while ((object)storeProvider != storeProvider2);
			}
			remove
			{
				StoreProvider storeProvider = ReducePluginHandler;
				StoreProvider storeProvider2;
				do
				{
					storeProvider2 = storeProvider;
					StoreProvider value2 = (StoreProvider)Delegate.Remove(storeProvider2, value);
					storeProvider = Interlocked.CompareExchange(ref ReducePluginHandler, value2, storeProvider2);
				}
				while ((object)storeProvider != storeProvider2);
			}
		}

		/// <summary>
		/// Raised by TestDirectory once, with the whole list of session ids it chose, before any of
		/// them is removed.
		/// </summary>
		public event OutlineInvoker IncreaseAddin
		{
			add
			{
				OutlineInvoker outlineInvoker = IncreaseAddinHandler;
				OutlineInvoker outlineInvoker2;
				do
				{
					outlineInvoker2 = outlineInvoker;
					OutlineInvoker value2 = (OutlineInvoker)Delegate.Combine(outlineInvoker2, value);
					outlineInvoker = Interlocked.CompareExchange(ref IncreaseAddinHandler, value2, outlineInvoker2);
				}
				while ((object)outlineInvoker != outlineInvoker2);
			}
			remove
			{
				OutlineInvoker outlineInvoker = IncreaseAddinHandler;
				OutlineInvoker outlineInvoker2;
				do
				{
					outlineInvoker2 = outlineInvoker;
					OutlineInvoker value2 = (OutlineInvoker)Delegate.Remove(outlineInvoker2, value);
					outlineInvoker = Interlocked.CompareExchange(ref IncreaseAddinHandler, value2, outlineInvoker2);
				}
				while ((object)outlineInvoker != outlineInvoker2);
			}
		}

		public bool ManualWalCheckpointsEnabled
		{
			get
			{
				return ManualWalCheckpoints;
			}
			set
			{
				ManualWalCheckpoints = value;
			}
		}

		/// <summary>
		/// The first creation statement; ToolbarScope.UncheckGroup runs it before OrderIcon,
		/// JoinSymbol and the table and index steps. The row count is not used.
		/// </summary>
		private void SearchSelection(SqliteConnection connection)
		{
			using SqliteCommand sqliteCommand = connection.CreateCommand();
			sqliteCommand.CommandText = ImageStream.ReduceMethod(33598);
			int num = sqliteCommand.ExecuteNonQuery();
		}

		/// <summary>
		/// Second creation statement, run right after SearchSelection; the try/finally disposes the
		/// command whether or not the statement throws.
		/// </summary>
		private void OrderIcon(SqliteConnection connection)
		{
			SqliteCommand sqliteCommand = connection.CreateCommand();
			try
			{
				sqliteCommand.CommandText = ImageStream.ReduceMethod(33649);
				int num = sqliteCommand.ExecuteNonQuery();
			}
			finally
			{
				if (sqliteCommand != null)
				{
					((IDisposable)sqliteCommand).Dispose();
				}
			}
		}

		/// <summary>
		/// Opens or creates the database at path and returns a running instance. With create true
		/// the fresh-schema steps run first; in either case AttachCondition then upgrades and
		/// starts the writer.
		/// </summary>
		public static AspectFactory BatchBuildDirectory(string path, bool create, Action onWriterStarted = null)
		{
			CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			// Switches the thread to the invariant culture while the database is opened and built,
			// so any culture-sensitive formatting in these steps does not depend on the user's
			// locale; the finally block restores both cultures.
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				ToolbarScope toolbarScope = new ToolbarScope();
				// SqliteConnectionStringBuilder escapes path correctly, so the path may contain
				// characters such as ';' or '='.
				SqliteConnectionStringBuilder sqliteConnectionStringBuilder = new SqliteConnectionStringBuilder();
				sqliteConnectionStringBuilder.DataSource = path;
				string connectionString = sqliteConnectionStringBuilder.ToString();
				toolbarScope.SettingCoordinator = PageLoader.keywordsList;
				toolbarScope.Instance = TemplateHelper.keywordsList;
				try
				{
					// Selects the e_sqlite3 native provider for SQLitePCL before any connection
					// opens.
					SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
					toolbarScope.SettingCoordinator = new DockingPaneConverter(connectionString);
					toolbarScope.SettingCoordinator.Open();
					// The group is built from ToolbarScope.ReduceMethod, which always hands back
					// the one connection opened above, so every later Connections call works with
					// that same connection.
					GroupAttribute<SqliteConnection> groupAttribute = new ToolboxAttribute(toolbarScope.ReduceMethod);
					toolbarScope.Instance = new AspectFactory(groupAttribute, onWriterStarted);
					if (create)
					{
						// Runs before AttachCondition. Because the creation steps stamp
						// SchemaVersion, the upgrade pass that follows finds a current database and
						// changes nothing.
						groupAttribute.UncheckGroup(toolbarScope.UncheckGroup);
					}
					toolbarScope.Instance.AttachCondition();
					return toolbarScope.Instance;
				}
				catch
				{
					// On any failure, Dispose cancels and wakes a writer that may already be
					// running, the connection is disposed, and the original exception is rethrown
					// unchanged.
					toolbarScope.Instance?.Dispose();
					((System.ComponentModel.Component)toolbarScope.SettingCoordinator)?.Dispose();
					throw;
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = currentUICulture;
				Thread.CurrentThread.CurrentCulture = currentCulture;
			}
		}

		public ContextAttribute AlertConfigStorage
		{
			get
			{
				return AlertConfigStore;
			}
			private set
			{
				AlertConfigStore = value;
			}
		}

		public ImageSerializer SquadStorage
		{
			get
			{
				return SquadStore;
			}
			private set
			{
				SquadStore = value;
			}
		}

		public ResourceSerializer AggregateSampleRequests
		{
			get
			{
				return AggregateSampleRequestStore;
			}
			private set
			{
				AggregateSampleRequestStore = value;
			}
		}

		/// <summary>
		/// Throws a NullReferenceException with a fixed message. The read methods call it when
		/// ExtractAssembly is false, so no query runs in that case.
		/// </summary>
		private void DeleteDevice()
		{
			throw new NullReferenceException(ImageStream.ReduceMethod(33704));
		}

		/// <summary>
		/// Order matters: the upgrade in DetachCommand must finish before the stores are built and
		/// the writer starts, so nothing reads or writes an old schema.
		/// </summary>
		public void AttachCondition()
		{
			DetachCommand();
			_ = Connections;
			// Routes exceptions raised through ResourceService.UncheckGroup.ReduceMethod into this
			// instance's ErrorHandler via Order.
			ResourceService.UncheckGroup.ReduceMethod += Order;
			AlertConfigStorage = new PartitionStream(Connections, BatchBuildPane);
			SquadStorage = new OutlineManager(Connections, CheckActivator);
			AggregateSampleRequests = new XmlFileScope(Connections, GenerateConfig);
			// LongRunning asks the scheduler for a dedicated thread, since OrderWindow loops for
			// the lifetime of the instance and would otherwise hold a pool thread.
			Task.Factory.StartNew(UncheckForm, TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// Runs LineConverter on a connection from Connections. When it reports that it upgraded,
		/// QuoteLine runs afterwards, which does anything only if manual checkpoints are enabled.
		/// </summary>
		private void DetachCommand()
		{
			LineConverter lineConverter = new LineConverter();
			lineConverter.Owner = this;
			lineConverter.Upgraded = false;
			Connections.UncheckGroup(lineConverter.ReduceMethod);
			if (lineConverter.Upgraded)
			{
				QuoteLine();
			}
		}

		private void JoinSymbol(SqliteConnection connection)
		{
			using SqliteCommand sqliteCommand = connection.CreateCommand();
			// Stamps the schema version as SchemaVersion, currently 16.
			sqliteCommand.CommandText = ReferenceLoader.ReduceMethod(ImageStream.ReduceMethod(33779), SchemaVersion);
			sqliteCommand.ExecuteNonQuery();
		}

		/// <summary>
		/// Creates every table in Tables within one transaction, so a failure leaves no
		/// half-built schema behind.
		/// </summary>
		private void TestActivity(SqliteConnection connection)
		{
			using SqliteTransaction sqliteTransaction = connection.BeginTransaction();
			using SqliteCommand sqliteCommand = connection.CreateCommand();
			// Each statement is built from the table name and its definitions joined with one
			// separator; for example an entry with 4 definitions yields a single statement listing
			// all 4.
			foreach (KeyValuePair<string, string[]> keyValuePair in Tables)
			{
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(33824), keyValuePair.Key, string.Join(ImageStream.ReduceMethod(3370), keyValuePair.Value));
				int num = sqliteCommand.ExecuteNonQuery();
			}
			((DbTransaction)sqliteTransaction)?.Commit();
		}

		/// <summary>
		/// Creates every index in Indexes within one transaction. The list already
		/// includes LaterIndexes.
		/// </summary>
		private void QuoteMenu(SqliteConnection connection)
		{
			using SqliteTransaction sqliteTransaction = connection.BeginTransaction();
			using SqliteCommand sqliteCommand = connection.CreateCommand();
			foreach (SelectionSet selectionSet in Indexes)
			{
				// The index name is made from the table name and the columns joined with one
				// separator, while the column list in the statement uses a different separator;
				// the same three-part formatting is repeated in upgrade steps 11 and 12.
				string arg = string.Join(ImageStream.ReduceMethod(4276), selectionSet.Columns);
				string arg2 = string.Format(ImageStream.ReduceMethod(33897), selectionSet.Table, arg);
				string arg3 = string.Join(ImageStream.ReduceMethod(3370), selectionSet.Columns);
				// The first format argument is the unique keyword when Unique is set and an empty
				// string otherwise; then come the index name, the table and the column list.
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(33912), selectionSet.Unique ? ImageStream.ReduceMethod(34007) : "", arg2, selectionSet.Table, arg3);
				int num = sqliteCommand.ExecuteNonQuery();
			}
			((DbTransaction)sqliteTransaction)?.Commit();
		}

		/// <summary>
		/// Body of the writer thread. Each round waits for work, drains the queue, commits the
		/// whole batch in one transaction, raises SplitClient for new sessions, runs QuoteMenu per
		/// session, then checkpoints and pauses.
		/// </summary>
		private void OrderWindow()
		{
			DriveInvoker driveInvoker = new DriveInvoker();
			driveInvoker.Owner = this;
			// Called once on the writer thread before OnWriterStarted and before the first wait.
			ImageConverter.ReduceMethod(ImageStream.ReduceMethod(34020));
			// Runs on the writer thread itself, before any batch is handled.
			OnWriterStarted?.Invoke();
			// A single list reused for every batch and cleared after each; ControlResolver reaches
			// it through Outer.Pending.
			driveInvoker.Pending = new List<MemoryDictionary>();
			// Nothing ever sets this event, so WaitOne below always waits the full 350 ms; the
			// pause gives producers time to add to the next batch.
			AutoResetEvent pause = new AutoResetEvent(initialState: false);
			while (true)
			{
				try
				{
					ControlResolver controlResolver = new ControlResolver();
					controlResolver.Outer = driveInvoker;
					// Wait then Reset: an item enqueued after the Reset sets the event again, so
					// at worst the next round wakes and finds an empty queue.
					WorkQueued.Wait();
					WorkQueued.Reset();
					while (PendingWork.TryDequeue(out var result))
					{
						controlResolver.Outer.Pending.Add(result);
					}
					controlResolver.NewSessionIds = new List<string>();
					// All queued persist actions run inside ControlResolver's single transaction;
					// a failing action is reported and the others still commit.
					Connections.UncheckGroup(controlResolver.ReduceMethod);
					// Raised only after the commit, so handlers see the new session rows in the
					// database.
					foreach (string item in controlResolver.NewSessionIds)
					{
						try
						{
							SplitClientHandler?.Invoke(item);
						}
						catch (Exception obj2)
						{
							ErrorHandler?.Invoke(obj2);
						}
					}
					// Grouping by SessionStorage means a session with several queued items in this
					// batch gets QuoteMenu only once; for example 5 items from 2 sessions give 2
					// calls.
					foreach (var session in from work in controlResolver.Outer.Pending
						group work by work.SessionStorage into bySession
						select bySession.Key)
					{
						try
						{
							session.QuoteMenu();
						}
						catch (Exception obj4)
						{
							ErrorHandler?.Invoke(obj4);
						}
					}
					// Cleared before the cancellation check, so the batch just handled is never
					// processed again.
					controlResolver.Outer.Pending.Clear();
					// Checked only after a batch finishes: after Dispose the writer still handles
					// what was queued before it stops.
					if (Cancellation.IsCancellationRequested)
					{
						break;
					}
					// Runs a manual checkpoint after each batch when enabled; an exception here is
					// caught below and the loop continues.
					QuoteLine();
					pause.WaitOne(TimeSpan.FromMilliseconds(350.0));
				}
				catch (Exception obj6)
				{
					ErrorHandler?.Invoke(obj6);
				}
			}
		}

		/// <summary>
		/// Queues work for the writer and returns at once; the persist action runs later on the
		/// writer thread inside a batch transaction.
		/// </summary>
		public void GenerateFile(EmulatorResolver persistAction, ProcessStack session, bool newlyPersisted)
		{
			PendingWork.Enqueue(new MemoryDictionary
			{
				PersistTraceAction = persistAction,
				SessionStorage = session,
				NewlyPersisted = newlyPersisted
			});
			// Set after Enqueue so that a writer woken by this signal always finds the item in the
			// queue.
			WorkQueued.Set();
		}

		/// <summary>
		/// Maps one reader row to a DatabaseFactory, reading each column by name. CleanGroup,
		/// FunctionLoader and PartitionQueue all use it, so they must select every column it reads.
		/// </summary>
		private DatabaseFactory BuildSolution(DbDataReader reader)
		{
			long dbId = reader.GetInt64(reader.GetOrdinal(ImageStream.ReduceMethod(34117)));
			string sessionId = reader.GetString(reader.GetOrdinal(ImageStream.ReduceMethod(34122)));
			string originalTarget = reader.GetString(reader.GetOrdinal(ImageStream.ReduceMethod(7158)));
			string targetAddress = reader.GetString(reader.GetOrdinal(ImageStream.ReduceMethod(7549)));
			// The stored integer goes through byte before the enum cast, so only its low 8 bits
			// count; for example 257 becomes 1.
			Seldevel.Controller.CollectorMode collectorMode = (Seldevel.Controller.CollectorMode)(byte)reader.GetInt32(reader.GetOrdinal(ImageStream.ReduceMethod(34141)));
			string sentinelId = AssistantProvider.ReduceMethod(reader.GetValue(reader.GetOrdinal(ImageStream.ReduceMethod(34168))));
			long hubSentinelId = reader.GetInt64(reader.GetOrdinal(ImageStream.ReduceMethod(34189)));
			long hubSessionId = reader.GetInt64(reader.GetOrdinal(ImageStream.ReduceMethod(34216)));
			string magnetoId = AssistantProvider.ReduceMethod(reader.GetValue(reader.GetOrdinal(ImageStream.ReduceMethod(34241))));
			string string4 = reader.GetString(reader.GetOrdinal(ImageStream.ReduceMethod(34260)));
			string text3 = AssistantProvider.ReduceMethod(reader.GetValue(reader.GetOrdinal(ImageStream.ReduceMethod(34267))));
			Seldevel.Controller.DynamicDnsMode dynamicDnsMode = (Seldevel.Controller.DynamicDnsMode)reader.GetInt32(reader.GetOrdinal(ImageStream.ReduceMethod(34284)));
			// Description is the address itself with, if present, the value from the 34267 column
			// appended after a separator; failing that, the 34260 column's value; when both are
			// empty the address stands alone.
			string targetDescription = targetAddress;
			if (!string.IsNullOrEmpty(text3))
			{
				targetDescription = ConnectionConverter.ReduceMethod(targetDescription, ImageStream.ReduceMethod(10203), text3);
			}
			else if (!string.IsNullOrEmpty(string4))
			{
				targetDescription = ConnectionConverter.ReduceMethod(targetDescription, ImageStream.ReduceMethod(10203), string4);
			}
			long? num = (long?)OptionsEditor.ReduceMethod(reader.GetValue(reader.GetOrdinal(ImageStream.ReduceMethod(34313))));
			// A null persistence-mode value reads as 0 rather than failing.
			long persistenceMode = num ?? 0;
			int adHocLoadCyclesOrdinal = reader.GetOrdinal(ImageStream.ReduceMethod(34344));
			long value2;
			// A missing value reads as 0. For example NULL gives 0 and 3 gives 3; the result is
			// narrowed to int when passed below.
			if (!reader.IsDBNull(adHocLoadCyclesOrdinal))
			{
				num = (long?)OptionsEditor.ReduceMethod(reader.GetValue(adHocLoadCyclesOrdinal));
				value2 = num ?? 0;
			}
			else
			{
				value2 = 0L;
			}
			long adHocLoadCycles = value2;
			int startTimeOrdinal = reader.GetOrdinal(ImageStream.ReduceMethod(34375));
			int endTimeOrdinal = reader.GetOrdinal(ImageStream.ReduceMethod(34408));
			int sampleCountOrdinal = reader.GetOrdinal(ImageStream.ReduceMethod(34437));
			// Both times start from whatever PaneInvoker.ReduceMethod sets and are replaced only
			// when their column holds a value.
			DateTime startTime = default(DateTime);
			PaneInvoker.ReduceMethod(ref startTime);
			DateTime endTime = default(DateTime);
			PaneInvoker.ReduceMethod(ref endTime);
			long sampleCount = 0L;
			if (!reader.IsDBNull(sampleCountOrdinal))
			{
				sampleCount = reader.GetInt64(sampleCountOrdinal);
			}
			if (!reader.IsDBNull(startTimeOrdinal))
			{
				startTime = PluginLoader.ClearTemplate(reader.GetInt64(startTimeOrdinal));
			}
			if (!reader.IsDBNull(endTimeOrdinal))
			{
				endTime = PluginLoader.ClearTemplate(reader.GetInt64(endTimeOrdinal));
			}
			bool hasSamples;
			// HasSamples needs at least one sample and ResourceEventArgs.ReduceMethod to return
			// true for the start time against a freshly filled now; a count of 0 gives false
			// without checking the time.
			if (sampleCount > 0)
			{
				DateTime left = startTime;
				DateTime now = default(DateTime);
				PaneInvoker.ReduceMethod(ref now);
				hasSamples = ResourceEventArgs.ReduceMethod(left, now);
			}
			else
			{
				hasSamples = false;
			}
			// IPAddress.Parse throws FormatException when the address column does not hold a valid
			// address, so such a row fails here; callers that catch per row skip it and report the
			// error.
			return new DatabaseFactory(dbId, sessionId, startTime, endTime, originalTarget, targetDescription, IPAddress.Parse(targetAddress), (Seldevel.Persistence.SessionPersistenceMode)(int)persistenceMode, (int)adHocLoadCycles, (int)sampleCount, dynamicDnsMode, magnetoId, sentinelId, hubSentinelId, hubSessionId, collectorMode, Seldevel.Persistence.SessionState.Unknown)
			{
				HasSamples = hasSamples
			};
		}

		/// <summary>
		/// Looks up one session by id. Unlike the list readers, a failing or missing row is not
		/// caught, so the exception reaches the caller.
		/// </summary>
		public DatabaseFactory HidePage(string sessionId)
		{
			FunctionLoader functionLoader = new FunctionLoader();
			functionLoader.Owner = this;
			functionLoader.SessionId = sessionId;
			if (!ExtractAssembly)
			{
				DeleteDevice();
			}
			return Connections.UpdateMemory(functionLoader.ReduceMethod);
		}

		public string[] DisconnectLine()
		{
			// The query delegate is created on first use and cached in a static field, so later
			// calls reuse it; two threads racing here would each store an equal delegate.
			Func<SqliteConnection, List<string>> selector = Queries.ListSessions;
			if (selector == null)
			{
				selector = Queries.ListSessions = Queries.Instance.UpdateMemory;
			}
			return Connections.UpdateMemory(selector).ToArray();
		}

		public bool UnregisterView()
		{
			if (!ExtractAssembly)
			{
				DeleteDevice();
			}
			// Same lazy caching as DisconnectLine; returns true when the counting query reports
			// more than zero.
			return Connections.UpdateMemory(Queries.HasSessions ?? (Queries.HasSessions = Queries.Instance.LoadPackage));
		}

		public string[] EnablePlugin()
		{
			if (!ExtractAssembly)
			{
				DeleteDevice();
			}
			return Connections.UpdateMemory(CloneNetwork);
		}

		public Seldevel.Persistence.ISessionSnapshot[] LoadPackage()
		{
			if (!ExtractAssembly)
			{
				DeleteDevice();
			}
			return Connections.UpdateMemory(CleanGroup);
		}

		/// <summary>
		/// Returns a single total from DomainSerializer's three queries for the session, or 0 when
		/// the first query yields NULL values.
		/// </summary>
		public long ClearOutline(string sessionId)
		{
			DomainSerializer domainSerializer = new DomainSerializer();
			domainSerializer.SessionId = sessionId;
			if (!ExtractAssembly)
			{
				DeleteDevice();
			}
			return Connections.UpdateMemory(domainSerializer.ReduceMethod);
		}

		public Seldevel.Persistence.ISessionSnapshot[] IncreaseActivity(string sessionId)
		{
			PartitionQueue partitionQueue = new PartitionQueue();
			partitionQueue.Owner = this;
			partitionQueue.SessionId = sessionId;
			if (!ExtractAssembly)
			{
				DeleteDevice();
			}
			return Connections.UpdateMemory(partitionQueue.ReduceMethod);
		}

		public Seldevel.Persistence.ISessionSyncState[] ClearTemplate(string sessionId)
		{
			AssemblyEditor assemblyEditor = new AssemblyEditor();
			assemblyEditor.Owner = this;
			assemblyEditor.SessionId = sessionId;
			if (!ExtractAssembly)
			{
				DeleteDevice();
			}
			return Connections.UpdateMemory(assemblyEditor.ReduceMethod);
		}

		/// <summary>
		/// Removes the rows tied to dbId with five statements in one transaction, so either all of
		/// them apply or none.
		/// </summary>
		public void SaveStore(int dbId)
		{
			MethodTable methodTable = new MethodTable();
			methodTable.Id = dbId;
			Connections.UncheckGroup(methodTable.ReduceMethod);
		}

		/// <summary>
		/// Reads three integers through ViewScope and throws when LogFrames is -1. When the query
		/// returns no row, all three stay 0 and nothing is thrown.
		/// </summary>
		public void QuoteLine()
		{
			ViewScope viewScope = new ViewScope();
			if (!ManualWalCheckpointsEnabled)
			{
				return;
			}
			viewScope.Busy = 0;
			viewScope.LogFrames = 0;
			viewScope.CheckpointedFrames = 0;
			Connections.UncheckGroup(viewScope.ReduceMethod);
			if (viewScope.LogFrames == -1)
			{
				throw new Exception(ImageStream.ReduceMethod(34460));
			}
		}

		/// <summary>
		/// Deletes one session by id. QueueContext gives -1 when no row matches, and then nothing
		/// is removed, no event is raised and null is returned; otherwise SaveStore runs,
		/// ReducePlugin fires and the id is returned.
		/// </summary>
		public string LoadBitmap(string sessionId)
		{
			QueueContext queueContext = new QueueContext();
			queueContext.SessionId = sessionId;
			int num = Connections.UpdateMemory(queueContext.ReduceMethod);
			if (num == -1)
			{
				return null;
			}
			SaveStore(num);
			ReducePluginHandler?.Invoke(queueContext.SessionId);
			return queueContext.SessionId;
		}

		/// <summary>
		/// Creates a session object with no database access; the ErrorHandler passed in is the
		/// delegate at this moment, so handlers added later do not reach it.
		/// </summary>
		public EmulatorLoader UpdateMemory(string sessionId, string originalTarget, string magnetoId = "", string sentinelId = "", long hubSentinelId = 0L, long hubSessionId = 0L, Seldevel.Controller.CollectorMode mode = Seldevel.Controller.CollectorMode.Local)
		{
			return new ProcessStack(this, Connections, 0, ErrorHandler)
			{
				SessionID = sessionId,
				OriginalTarget = originalTarget,
				SentinelID = sentinelId,
				HubSentinelID = hubSentinelId,
				MagnetoID = magnetoId,
				CollectorMode = mode,
				HubSessionID = hubSessionId
			};
		}

		/// <summary>
		/// Opens an existing session through Connections by way of TreeNodeToken, which calls the
		/// three-argument overload below.
		/// </summary>
		public EmulatorLoader UncheckGroup(string sessionId, bool readOnly)
		{
			TreeNodeToken treeNodeToken = new TreeNodeToken();
			treeNodeToken.Owner = this;
			treeNodeToken.SessionId = sessionId;
			treeNodeToken.Flag = readOnly;
			return Connections.UpdateMemory(treeNodeToken.ReduceMethod);
		}

		public EmulatorLoader UncheckGroup(string sessionId, SqliteConnection connection, bool readOnly)
		{
			ProcessStack processStack = new ProcessStack(this, Connections, 0, ErrorHandler);
			// readOnly is inverted on the way into EnablePlugin; null is returned when
			// EnablePlugin reports false.
			if (processStack.EnablePlugin(sessionId, connection, !readOnly))
			{
				return processStack;
			}
			return null;
		}

		/// <summary>
		/// Does not close the connection. It stops the writer only after the queued batch: cancel
		/// first, then set the event so a writer waiting in Wait wakes and reaches the cancellation
		/// check.
		/// </summary>
		public void Dispose()
		{
			Cancellation.Cancel();
			WorkQueued.Set();
		}

		/// <summary>
		/// Selects session ids through Domain using deleteThreshold, announces the whole list with
		/// IncreaseAddin, then removes each id with LoadBitmap, which also raises ReducePlugin for
		/// each removed one.
		/// </summary>
		public void TestDirectory(int deleteThreshold)
		{
			Domain domain = new Domain();
			domain.Value = deleteThreshold;
			List<string> list = Connections.UncheckGroup<List<string>>(domain.ReduceMethod);
			// Copies the handler into a local first, so an unsubscribe on another thread between
			// the null check and the call cannot cause a null call.
			OutlineInvoker outlineInvoker = IncreaseAddinHandler;
			outlineInvoker?.Invoke(list);
			foreach (string item in list)
			{
				string text = LoadBitmap(item);
			}
		}

		/// <summary>
		/// This and the three handlers below forward exceptions to ErrorHandler; each was given to
		/// a different source in AttachCondition.
		/// </summary>
		private void Order(Exception exception)
		{
			ErrorHandler?.Invoke(exception);
		}

		private void BatchBuildPane(Exception exception)
		{
			ErrorHandler?.Invoke(exception);
		}

		private void CheckActivator(Exception exception)
		{
			ErrorHandler?.Invoke(exception);
		}

		private void GenerateConfig(Exception exception)
		{
			ErrorHandler?.Invoke(exception);
		}

		/// <summary>
		/// An OperationCanceledException escaping OrderWindow ends the writer task quietly; any
		/// other exception leaving OrderWindow faults the task.
		/// </summary>
		private void UncheckForm()
		{
			try
			{
				OrderWindow();
			}
			catch (OperationCanceledException)
			{
			}
		}

		private string[] CloneNetwork(SqliteConnection connection)
		{
			List<string> list = new List<string>();
			using (SqliteCommand sqliteCommand = connection.CreateCommand())
			{
				sqliteCommand.CommandText = ImageStream.ReduceMethod(34511);
				// Binds the value 2 to the query's only parameter.
				sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(34649), 2);
				using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
				// A row that cannot be read is reported and skipped, so one bad row does not fail
				// the whole list.
				while (sqliteDataReader.Read())
				{
					try
					{
						string @string = sqliteDataReader.GetString(0);
						list.Add(@string);
					}
					catch (Exception obj)
					{
						ErrorHandler?.Invoke(obj);
					}
				}
			}
			return list.ToArray();
		}

		private Seldevel.Persistence.ISessionSnapshot[] CleanGroup(SqliteConnection connection)
		{
			List<Seldevel.Persistence.ISessionSnapshot> list = new List<Seldevel.Persistence.ISessionSnapshot>();
			using (SqliteCommand sqliteCommand = connection.CreateCommand())
			{
				// Every row goes through BuildSolution; a row that throws, for example on an
				// invalid address, is reported and left out of the result.
				sqliteCommand.CommandText = ImageStream.ReduceMethod(34678);
				using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
				while (sqliteDataReader.Read())
				{
					try
					{
						DatabaseFactory databaseFactory = BuildSolution(sqliteDataReader);
						list.Add(databaseFactory);
					}
					catch (Exception obj)
					{
						ErrorHandler?.Invoke(obj);
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Holds the connection opened in BatchBuildDirectory and the new instance, so the
		/// callbacks built from it can reach both.
		/// </summary>
		private sealed class ToolbarScope
		{
			public SqliteConnection SettingCoordinator;

			public AspectFactory Instance;

			internal SqliteConnection ReduceMethod()
			{
				return SettingCoordinator;
			}

			/// <summary>
			/// Fresh-database sequence. JoinSymbol stamps the version before the tables are made,
			/// so the upgrade pass that follows reads SchemaVersion and skips every step.
			/// </summary>
			internal void UncheckGroup(SqliteConnection connection)
			{
				Instance.SearchSelection(connection);
				Instance.OrderIcon(connection);
				Instance.JoinSymbol(connection);
				Instance.TestActivity(connection);
				Instance.QuoteMenu(connection);
			}
		}

		/// <summary>
		/// Runs the schema upgrade on one connection and tells DetachCommand, through Upgraded,
		/// whether anything was below SchemaVersion.
		/// </summary>
		private sealed class LineConverter
		{
			public bool Upgraded;

			public AspectFactory Owner;

			/// <summary>
			/// Brings an existing database up to SchemaVersion. Each step runs in its own transaction
			/// and then advances num. If a step fails, the steps before it stay committed and the
			/// next start resumes from the failed one.
			/// </summary>
			internal void ReduceMethod(SqliteConnection connection)
			{
				int num;
				bool flag;
				using (SqliteCommand sqliteCommand = connection.CreateCommand())
				{
					sqliteCommand.CommandText = ImageStream.ReduceMethod(139267);
					// Two scalars come from one reused command: num is the stored version and flag
					// decides whether the numbered steps run at all.
					num = Convert.ToInt32(sqliteCommand.ExecuteScalar());
					sqliteCommand.CommandText = ImageStream.ReduceMethod(139306);
					flag = Convert.ToBoolean(sqliteCommand.ExecuteScalar());
				}
				if (flag)
				{
					// A newer database is refused rather than opened; for example a stored 17
					// against 16 throws ActivatorStream with both numbers in its message.
					if (num > SchemaVersion)
					{
						throw new ActivatorStream(string.Format(ImageStream.ReduceMethod(139454), num, SchemaVersion));
					}
					// For example a stored 9 sets Upgraded and runs steps 10 through 16 in order;
					// a stored 16 skips every block below.
					Upgraded = num < SchemaVersion;
					if (num < 2)
					{
						using SqliteTransaction sqliteTransaction = connection.BeginTransaction();
						using SqliteCommand sqliteCommand2 = connection.CreateCommand();
						sqliteCommand2.CommandText = ImageStream.ReduceMethod(139602);
						int num2 = sqliteCommand2.ExecuteNonQuery();
						sqliteCommand2.CommandText = ImageStream.ReduceMethod(139719);
						int num3 = sqliteCommand2.ExecuteNonQuery();
						sqliteCommand2.CommandText = ImageStream.ReduceMethod(139933);
						int num4 = sqliteCommand2.ExecuteNonQuery();
						((DbTransaction)sqliteTransaction)?.Commit();
						num = 2;
					}
					if (num < 3)
					{
						using (SqliteTransaction sqliteTransaction2 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand3 = connection.CreateCommand();
							sqliteCommand3.CommandText = ImageStream.ReduceMethod(139980);
							int num5 = sqliteCommand3.ExecuteNonQuery();
							sqliteCommand3.CommandText = ImageStream.ReduceMethod(140081);
							int num6 = sqliteCommand3.ExecuteNonQuery();
							sqliteCommand3.CommandText = ImageStream.ReduceMethod(140215);
							// The ids are read fully into a list first, because the same command
							// is reused for the updates and its reader must be closed before it
							// can run again.
							List<int> list = new List<int>();
							using (SqliteDataReader sqliteDataReader = sqliteCommand3.ExecuteReader())
							{
								while (sqliteDataReader.Read())
								{
									int @int = sqliteDataReader.GetInt32(0);
									list.Add(@int);
								}
							}
							foreach (int inserted in list)
							{
								sqliteCommand3.CommandText = ImageStream.ReduceMethod(140314);
								// Each id gets a freshly generated GUID string; Parameters.Clear
								// after each row stops the next iteration from adding the same
								// parameter names a second time.
								sqliteCommand3.Parameters.AddWithValue(ImageStream.ReduceMethod(19892), Guid.NewGuid().ToString());
								sqliteCommand3.Parameters.AddWithValue(ImageStream.ReduceMethod(19447), inserted);
								int num7 = sqliteCommand3.ExecuteNonQuery();
								sqliteCommand3.Parameters.Clear();
							}
							sqliteCommand3.CommandText = ImageStream.ReduceMethod(140429);
							sqliteCommand3.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction2)?.Commit();
							num = 3;
						}
					}
					if (num < 4)
					{
						using SqliteTransaction sqliteTransaction3 = connection.BeginTransaction();
						using SqliteCommand sqliteCommand4 = connection.CreateCommand();
						sqliteCommand4.CommandText = ImageStream.ReduceMethod(140476);
						int num8 = sqliteCommand4.ExecuteNonQuery();
						// Clearing the parameters before a new command text avoids carrying values
						// over from a previous statement on the same command.
						sqliteCommand4.Parameters.Clear();
						sqliteCommand4.CommandText = ImageStream.ReduceMethod(140770);
						int num9 = sqliteCommand4.ExecuteNonQuery();
						((DbTransaction)sqliteTransaction3)?.Commit();
						num = 4;
					}
					if (num < 5)
					{
						using (SqliteTransaction sqliteTransaction4 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand5 = connection.CreateCommand();
							sqliteCommand5.CommandText = ImageStream.ReduceMethod(140817);
							sqliteCommand5.ExecuteNonQuery();
							sqliteCommand5.Parameters.Clear();
							sqliteCommand5.CommandText = ImageStream.ReduceMethod(140886);
							int num10 = sqliteCommand5.ExecuteNonQuery();
							sqliteCommand5.Parameters.Clear();
							sqliteCommand5.CommandText = ImageStream.ReduceMethod(140949);
							int num11 = sqliteCommand5.ExecuteNonQuery();
							sqliteCommand5.Parameters.Clear();
							sqliteCommand5.CommandText = ImageStream.ReduceMethod(141000);
							int num12 = sqliteCommand5.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction4)?.Commit();
							num = 5;
						}
					}
					if (num < 6)
					{
						using (SqliteTransaction sqliteTransaction5 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand6 = connection.CreateCommand();
							sqliteCommand6.CommandText = ImageStream.ReduceMethod(141047);
							int num13 = sqliteCommand6.ExecuteNonQuery();
							sqliteCommand6.CommandText = ImageStream.ReduceMethod(141205);
							int num14 = sqliteCommand6.ExecuteNonQuery();
							sqliteCommand6.CommandText = ImageStream.ReduceMethod(141363);
							int num15 = sqliteCommand6.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction5)?.Commit();
							num = 6;
						}
					}
					if (num < 7)
					{
						using (SqliteTransaction sqliteTransaction6 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand7 = connection.CreateCommand();
							sqliteCommand7.CommandText = ImageStream.ReduceMethod(141410);
							sqliteCommand7.ExecuteNonQuery();
							sqliteCommand7.CommandText = ImageStream.ReduceMethod(142676);
							int num16 = sqliteCommand7.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction6)?.Commit();
							num = 7;
						}
					}
					if (num < 8)
					{
						using (SqliteTransaction sqliteTransaction7 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand9 = connection.CreateCommand();
							sqliteCommand9.CommandText = ImageStream.ReduceMethod(142723);
							// The reader stays open while a second command updates rows on the
							// same connection inside the same transaction.
							using (SqliteDataReader sqliteDataReader2 = sqliteCommand9.ExecuteReader())
							{
								using SqliteCommand sqliteCommand10 = connection.CreateCommand();
								sqliteCommand10.CommandText = ImageStream.ReduceMethod(142877);
								while (sqliteDataReader2.Read())
								{
									int @int2 = sqliteDataReader2.GetInt32(0);
									string string2 = sqliteDataReader2.GetString(1);
									string string3 = string2;
									// Two fixed substitutions are applied to the stored text, and
									// the row is written back only when ContextTree.ReduceMethod,
									// given the new and old text, returns true.
									string3 = string3.Replace(ImageStream.ReduceMethod(143017), ImageStream.ReduceMethod(115072));
									string3 = string3.Replace(ImageStream.ReduceMethod(143116), ImageStream.ReduceMethod(115134));
									if (ContextTree.ReduceMethod(string3, string2))
									{
										SqliteParameter sqliteParameter = sqliteCommand10.Parameters.AddWithValue(ImageStream.ReduceMethod(21111), string3);
										SqliteParameter sqliteParameter2 = sqliteCommand10.Parameters.AddWithValue(ImageStream.ReduceMethod(19447), @int2);
										int num19 = sqliteCommand10.ExecuteNonQuery();
										sqliteCommand10.Parameters.Clear();
									}
								}
							}
							sqliteCommand9.CommandText = ImageStream.ReduceMethod(143248);
							int num20 = sqliteCommand9.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction7)?.Commit();
							num = 8;
						}
					}
					if (num < 9)
					{
						using (SqliteTransaction sqliteTransaction9 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand11 = connection.CreateCommand();
							// Creates only the later tables, using the same statement format as
							// TestActivity.
							foreach (KeyValuePair<string, string[]> keyValuePair in LaterTables)
							{
								sqliteCommand11.CommandText = string.Format(ImageStream.ReduceMethod(33824), keyValuePair.Key, string.Join(ImageStream.ReduceMethod(3370), keyValuePair.Value));
								sqliteCommand11.ExecuteNonQuery();
							}
							sqliteCommand11.CommandText = ImageStream.ReduceMethod(143295);
							int num21 = sqliteCommand11.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction9)?.Commit();
							num = 9;
						}
					}
					if (num < 10)
					{
						using (SqliteTransaction sqliteTransaction10 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand12 = connection.CreateCommand();
							sqliteCommand12.CommandText = ImageStream.ReduceMethod(143342);
							int num22 = sqliteCommand12.ExecuteNonQuery();
							sqliteCommand12.CommandText = ImageStream.ReduceMethod(143486);
							int num23 = sqliteCommand12.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction10)?.Commit();
							num = 10;
						}
					}
					if (num < 11)
					{
						using (SqliteTransaction sqliteTransaction11 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand13 = connection.CreateCommand();
							// Creates only the later indexes, using the same statement format as
							// QuoteMenu.
							foreach (SelectionSet selectionSet in LaterIndexes)
							{
								string arg = string.Join(ImageStream.ReduceMethod(4276), selectionSet.Columns);
								string arg2 = string.Format(ImageStream.ReduceMethod(33897), selectionSet.Table, arg);
								string arg3 = string.Join(ImageStream.ReduceMethod(3370), selectionSet.Columns);
								sqliteCommand13.CommandText = string.Format(ImageStream.ReduceMethod(33912), selectionSet.Unique ? ImageStream.ReduceMethod(34007) : "", arg2, selectionSet.Table, arg3);
								int num24 = sqliteCommand13.ExecuteNonQuery();
							}
							sqliteCommand13.CommandText = ImageStream.ReduceMethod(143535);
							sqliteCommand13.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction11)?.Commit();
							num = 11;
						}
					}
					if (num < 12)
					{
						using (SqliteTransaction sqliteTransaction12 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand14 = connection.CreateCommand();
							// Runs the whole index list again, including the LaterIndexes
							// indexes that step 11 already built. This step relies on that being
							// harmless.
							foreach (SelectionSet selectionSet2 in Indexes)
							{
								string arg4 = string.Join(ImageStream.ReduceMethod(4276), selectionSet2.Columns);
								string arg5 = string.Format(ImageStream.ReduceMethod(33897), selectionSet2.Table, arg4);
								string arg6 = string.Join(ImageStream.ReduceMethod(3370), selectionSet2.Columns);
								sqliteCommand14.CommandText = string.Format(ImageStream.ReduceMethod(33912), selectionSet2.Unique ? ImageStream.ReduceMethod(34007) : "", arg5, selectionSet2.Table, arg6);
								sqliteCommand14.ExecuteNonQuery();
							}
							sqliteCommand14.CommandText = ImageStream.ReduceMethod(143584);
							int num25 = sqliteCommand14.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction12)?.Commit();
							num = 12;
						}
					}
					if (num < 13)
					{
						using (SqliteTransaction sqliteTransaction13 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand15 = connection.CreateCommand();
							sqliteCommand15.CommandText = ImageStream.ReduceMethod(143633);
							int num26 = sqliteCommand15.ExecuteNonQuery();
							sqliteCommand15.CommandText = ImageStream.ReduceMethod(143789);
							int num27 = sqliteCommand15.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction13)?.Commit();
							num = 13;
						}
					}
					if (num < 14)
					{
						using (SqliteTransaction sqliteTransaction14 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand16 = connection.CreateCommand();
							sqliteCommand16.CommandText = ImageStream.ReduceMethod(143838);
							int num28 = sqliteCommand16.ExecuteNonQuery();
							sqliteCommand16.CommandText = ImageStream.ReduceMethod(143941);
							sqliteCommand16.ExecuteNonQuery();
							sqliteCommand16.CommandText = ImageStream.ReduceMethod(144042);
							int num29 = sqliteCommand16.ExecuteNonQuery();
							sqliteCommand16.CommandText = ImageStream.ReduceMethod(144178);
							int num30 = sqliteCommand16.ExecuteNonQuery();
							sqliteCommand16.CommandText = ImageStream.ReduceMethod(144277);
							int num31 = sqliteCommand16.ExecuteNonQuery();
							sqliteCommand16.CommandText = ImageStream.ReduceMethod(144423);
							sqliteCommand16.ExecuteNonQuery();
							sqliteCommand16.CommandText = ImageStream.ReduceMethod(144536);
							int num32 = sqliteCommand16.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction14)?.Commit();
							num = 14;
						}
					}
					if (num < 15)
					{
						using (SqliteTransaction sqliteTransaction15 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand17 = connection.CreateCommand();
							sqliteCommand17.CommandText = ImageStream.ReduceMethod(144585);
							int num33 = sqliteCommand17.ExecuteNonQuery();
							sqliteCommand17.CommandText = ImageStream.ReduceMethod(144692);
							sqliteCommand17.ExecuteNonQuery();
							sqliteCommand17.CommandText = ImageStream.ReduceMethod(144795);
							int num34 = sqliteCommand17.ExecuteNonQuery();
							sqliteCommand17.CommandText = ImageStream.ReduceMethod(144947);
							int num35 = sqliteCommand17.ExecuteNonQuery();
							sqliteCommand17.CommandText = ImageStream.ReduceMethod(145101);
							int num36 = sqliteCommand17.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction15)?.Commit();
							num = 15;
						}
					}
					if (num < 16)
					{
						using (SqliteTransaction sqliteTransaction16 = connection.BeginTransaction())
						{
							using SqliteCommand sqliteCommand18 = connection.CreateCommand();
							sqliteCommand18.CommandText = ImageStream.ReduceMethod(145150);
							int num37 = sqliteCommand18.ExecuteNonQuery();
							sqliteCommand18.CommandText = ImageStream.ReduceMethod(145275);
							int num38 = sqliteCommand18.ExecuteNonQuery();
							((DbTransaction)sqliteTransaction16)?.Commit();
							num = 16;
						}
					}
				}
				// Every step block ends by setting num to 16, so this is reached with a lower
				// value only when flag was false; the stored version is then stamped as
				// SchemaVersion directly without running any step.
				if (num < SchemaVersion)
				{
					Owner.JoinSymbol(connection);
				}
			}
		}

		/// <summary>
		/// Shared between writer rounds: the reusable Pending list and the owner whose ErrorHandler
		/// ControlResolver reports to.
		/// </summary>
		private sealed class DriveInvoker
		{
			public List<MemoryDictionary> Pending;

			public AspectFactory Owner;
		}

		private sealed class ControlResolver
		{
			public List<string> NewSessionIds;

			public DriveInvoker Outer;

			/// <summary>
			/// Runs every pending action inside one transaction and commits once, so a batch of
			/// many items costs a single commit; the session ids of NewlyPersisted items are
			/// collected after the commit.
			/// </summary>
			internal void ReduceMethod(SqliteConnection connection)
			{
				using SqliteTransaction sqliteTransaction = connection.BeginTransaction();
				foreach (MemoryDictionary item in Outer.Pending)
				{
					try
					{
						// A throwing action is reported and the loop continues, so writes from the
						// other items in the batch still commit.
						item.PersistTraceAction(connection);
					}
					catch (Exception obj)
					{
						Outer.Owner.ErrorHandler?.Invoke(obj);
					}
				}
				((DbTransaction)sqliteTransaction)?.Commit();
				foreach (MemoryDictionary item2 in Outer.Pending)
				{
					if (item2.NewlyPersisted)
					{
						NewSessionIds.Add(item2.SessionStorage.SessionID);
					}
				}
			}
		}

		[Serializable]
		private sealed class Queries
		{
			/// <summary>
			/// A single shared instance whose methods are cached as delegates in the static fields
			/// below.
			/// </summary>
			public static readonly Queries Instance = new Queries();

			public static Func<SqliteConnection, List<string>> ListSessions;

			public static Func<SqliteConnection, bool> HasSessions;

			/// <summary>
			/// Returns the first column of every row as a string, in the order the query returns
			/// them.
			/// </summary>
			internal List<string> UpdateMemory(SqliteConnection connection)
			{
				List<string> list = new List<string>();
				SqliteCommand sqliteCommand = connection.CreateCommand();
				try
				{
					sqliteCommand.CommandText = ImageStream.ReduceMethod(145324);
					using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
					while (sqliteDataReader.Read())
					{
						string @string = sqliteDataReader.GetString(0);
						list.Add(@string);
					}
				}
				finally
				{
					if (sqliteCommand != null)
					{
						((IDisposable)sqliteCommand).Dispose();
					}
				}
				return list;
			}

			internal bool LoadPackage(SqliteConnection connection)
			{
				SqliteCommand sqliteCommand = connection.CreateCommand();
				try
				{
					sqliteCommand.CommandText = ImageStream.ReduceMethod(145361);
					// Any count above zero gives true; 0 or a missing value gives false.
					return Convert.ToInt32(sqliteCommand.ExecuteScalar()) > 0;
				}
				finally
				{
					if (sqliteCommand != null)
					{
						((IDisposable)sqliteCommand).Dispose();
					}
				}
			}
		}

		private sealed class FunctionLoader
		{
			public string SessionId;

			public AspectFactory Owner;

			internal DatabaseFactory ReduceMethod(SqliteConnection connection)
			{
				using SqliteCommand sqliteCommand = connection.CreateCommand();
				// The id is written into the query text with each single quote doubled, so a quote
				// in the id cannot end the SQL string literal; SessionId must not be null, or
				// ToString throws.
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(145420), SessionId.ToString().Replace("'", "''"));
				using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
				// Returns the first row only; when there are no rows the loop never runs and an
				// ArgumentOutOfRangeException naming the session is thrown.
				while (sqliteDataReader.Read())
				{
					return Owner.BuildSolution(sqliteDataReader);
				}
				throw new ArgumentOutOfRangeException(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(148028), SessionId));
			}
		}

		private sealed class DomainSerializer
		{
			public string SessionId;

			/// <summary>
			/// Sums values from three dependent queries. The first gives two keys for the session,
			/// the second adds its first column and supplies a further key, and the third adds its
			/// first column.
			/// </summary>
			internal long ReduceMethod(SqliteConnection connection)
			{
				long num = 0L;
				using (SqliteCommand sqliteCommand = connection.CreateCommand())
				{
					sqliteCommand.CommandText = ImageStream.ReduceMethod(148091);
					SqliteParameter sqliteParameter = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(148259), SessionId);
					int num2 = 0;
					int num3 = 0;
					using (SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader())
					{
						if (sqliteDataReader.Read())
						{
							// A first row with either key NULL ends the calculation at 0. When
							// there is no row at all, both keys stay 0 and the later queries still
							// run with 0.
							if (sqliteDataReader.IsDBNull(0) || sqliteDataReader.IsDBNull(1))
							{
								return 0L;
							}
							num2 = sqliteDataReader.GetInt32(0);
							num3 = sqliteDataReader.GetInt32(1);
						}
						sqliteDataReader.Close();
					}
					sqliteCommand.CommandText = ImageStream.ReduceMethod(148280);
					sqliteCommand.Parameters.Clear();
					SqliteParameter sqliteParameter2 = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(149424), num2);
					SqliteParameter sqliteParameter3 = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(149451), num3);
					long num4 = 0L;
					using (SqliteDataReader sqliteDataReader2 = sqliteCommand.ExecuteReader())
					{
						// Adds only when both columns have values; otherwise total and num4 stay
						// at their current values. For example a row (120, 45) adds 120 and passes
						// 45 on.
						if (sqliteDataReader2.Read() && !sqliteDataReader2.IsDBNull(0) && !sqliteDataReader2.IsDBNull(1))
						{
							num += sqliteDataReader2.GetInt64(0);
							num4 = sqliteDataReader2.GetInt64(1);
						}
						sqliteDataReader2.Close();
					}
					sqliteCommand.CommandText = ImageStream.ReduceMethod(149474);
					sqliteCommand.Parameters.Clear();
					SqliteParameter sqliteParameter4 = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(149424), num2);
					SqliteParameter sqliteParameter5 = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(150498), num4);
					using (SqliteDataReader sqliteDataReader3 = sqliteCommand.ExecuteReader())
					{
						// Continuing the example, a third result of 30 gives a total of 150. This
						// read does not check for NULL, so it relies on the query returning a
						// value.
						if (sqliteDataReader3.Read())
						{
							num += sqliteDataReader3.GetInt64(0);
						}
						sqliteDataReader3.Close();
					}
					sqliteCommand.Connection = PageLoader.keywordsList;
				}
				return num;
			}
		}

		private sealed class PartitionQueue
		{
			public string SessionId;

			public AspectFactory Owner;

			/// <summary>
			/// Returns the snapshots the query finds for SessionId; a row that fails to build is
			/// reported and left out.
			/// </summary>
			internal Seldevel.Persistence.ISessionSnapshot[] ReduceMethod(SqliteConnection connection)
			{
				List<Seldevel.Persistence.ISessionSnapshot> list = new List<Seldevel.Persistence.ISessionSnapshot>();
				using (SqliteCommand sqliteCommand = connection.CreateCommand())
				{
					sqliteCommand.CommandText = ImageStream.ReduceMethod(150539);
					SqliteParameter sqliteParameter = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(153193), SessionId);
					using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
					while (sqliteDataReader.Read())
					{
						try
						{
							DatabaseFactory databaseFactory = Owner.BuildSolution(sqliteDataReader);
							list.Add(databaseFactory);
						}
						catch (Exception obj)
						{
							Owner.ErrorHandler?.Invoke(obj);
						}
					}
				}
				return list.ToArray();
			}
		}

		private sealed class AssemblyEditor
		{
			public string SessionId;

			public AspectFactory Owner;

			/// <summary>
			/// Builds one sync state per row. Each id column that is NULL becomes 0 through the
			/// nullable conversion, and a row that throws is reported and skipped.
			/// </summary>
			internal Seldevel.Persistence.ISessionSyncState[] ReduceMethod(SqliteConnection connection)
			{
				List<Seldevel.Persistence.ISessionSyncState> list = new List<Seldevel.Persistence.ISessionSyncState>();
				using (SqliteCommand sqliteCommand = connection.CreateCommand())
				{
					sqliteCommand.CommandText = ImageStream.ReduceMethod(153214);
					SqliteParameter sqliteParameter = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(153193), SessionId);
					using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
					while (sqliteDataReader.Read())
					{
						try
						{
							MethodManager syncState = new MethodManager();
							long? num = (long?)OptionsEditor.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(34117))));
							syncState.SessionUniqueID = AssistantProvider.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(34168))));
							num = (long?)OptionsEditor.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(34216))));
							syncState.HubSessionID = num ?? 0;
							num = (long?)OptionsEditor.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(34189))));
							syncState.HubSentinelID = num ?? 0;
							num = (long?)OptionsEditor.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(154658))));
							syncState.LastHostUpdateID = num ?? 0;
							num = (long?)OptionsEditor.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(154699))));
							syncState.LastCommentUpdateID = num ?? 0;
							num = (long?)OptionsEditor.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(154746))));
							syncState.LastRouteID = num ?? 0;
							num = (long?)OptionsEditor.ReduceMethod(sqliteDataReader.GetValue(sqliteDataReader.GetOrdinal(ImageStream.ReduceMethod(154769))));
							syncState.LastSampleSetID = num ?? 0;
							list.Add(syncState);
						}
						catch (Exception obj6)
						{
							Owner.ErrorHandler?.Invoke(obj6);
						}
					}
				}
				return list.ToArray();
			}
		}

		private sealed class MethodTable
		{
			public int Id;

			/// <summary>
			/// Five statements, each formatted with Id, run in one transaction and commit together;
			/// an exception before the commit leaves none of them applied.
			/// </summary>
			internal void ReduceMethod(SqliteConnection connection)
			{
				using SqliteTransaction sqliteTransaction = connection.BeginTransaction();
				using SqliteCommand sqliteCommand = connection.CreateCommand();
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(154806), Id);
				int num = sqliteCommand.ExecuteNonQuery();
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(155090), Id);
				int num2 = sqliteCommand.ExecuteNonQuery();
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(155167), Id);
				int num3 = sqliteCommand.ExecuteNonQuery();
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(155242), Id);
				sqliteCommand.ExecuteNonQuery();
				sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(155327), Id);
				int num5 = sqliteCommand.ExecuteNonQuery();
				((DbTransaction)sqliteTransaction)?.Commit();
			}
		}

		private sealed class ViewScope
		{
			public int Busy;

			public int LogFrames;

			public int CheckpointedFrames;

			/// <summary>
			/// Reads three integers from the first result row in column order: Busy, LogFrames,
			/// CheckpointedFrames. With no row they keep the values the caller set.
			/// </summary>
			internal void ReduceMethod(SqliteConnection connection)
			{
				using SqliteCommand sqliteCommand = connection.CreateCommand();
				sqliteCommand.CommandText = ImageStream.ReduceMethod(155398);
				using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
				if (sqliteDataReader.Read())
				{
					Busy = sqliteDataReader.GetInt32(0);
					LogFrames = sqliteDataReader.GetInt32(1);
					CheckpointedFrames = sqliteDataReader.GetInt32(2);
				}
			}
		}

		private sealed class QueueContext
		{
			public string SessionId;

			/// <summary>
			/// Returns column 0 of the first matching row, or -1 when there is none, which
			/// LoadBitmap treats as not found.
			/// </summary>
			internal int ReduceMethod(SqliteConnection connection)
			{
				using SqliteCommand sqliteCommand = connection.CreateCommand();
				sqliteCommand.CommandText = ImageStream.ReduceMethod(155453);
				SqliteParameter sqliteParameter = sqliteCommand.Parameters.AddWithValue(ImageStream.ReduceMethod(19892), SessionId);
				using SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
				if (sqliteDataReader.Read())
				{
					return sqliteDataReader.GetInt32(0);
				}
				return -1;
			}
		}

		private sealed class TreeNodeToken
		{
			public string SessionId;

			public bool Flag;

			public AspectFactory Owner;

			/// <summary>
			/// Lets the two-argument UncheckGroup run on a connection supplied by Connections while
			/// carrying the id and flag.
			/// </summary>
			internal EmulatorLoader ReduceMethod(SqliteConnection connection)
			{
				return Owner.UncheckGroup(SessionId, connection, Flag);
			}
		}

		private sealed class Domain
		{
			public int Value;

			/// <summary>
			/// First runs a statement formatted with 1, then a query formatted with 1 and Value,
			/// and returns column 0 of every row as a string.
			/// </summary>
			internal List<string> ReduceMethod(SqliteConnection connection)
			{
				SqliteCommand sqliteCommand = connection.CreateCommand();
				try
				{
					sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(155558), 1);
					int num = sqliteCommand.ExecuteNonQuery();
					sqliteCommand.CommandText = string.Format(ImageStream.ReduceMethod(155730), 1, Value);
					SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
					List<string> list = new List<string>();
					while (sqliteDataReader.Read())
					{
						list.Add(sqliteDataReader.GetString(0));
					}
					return list;
				}
				finally
				{
					if (sqliteCommand != null)
					{
						((IDisposable)sqliteCommand).Dispose();
					}
				}
			}
		}
	}
}
