/*
 * A remotable server service that ties together a settings store, a disk-backed trace manager with
 * its packet generators, a history cleaner and a session database, and exposes the results through
 * many events. The constructor wires these in a fixed order. Settings are read first, then the
 * working directory and a second settings store are prepared. Next come the trace manager,
 * generator registration and handler hookups, and last the session database subscriptions. Every
 * public event uses a lock-free compare-and-swap add/remove, and each raise method copies its
 * backing delegate to a local before calling it. The licence delegates GetCurrentLicense and
 * EffectiveMode together decide the effective mode.
 */
namespace IxdaRex
{
    using Remoting;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using Seldevel.Controller;
    using Seldevel.Licensing;
    using Seldevel.Model;
    using Seldevel.PacketGenerator;
    using Seldevel.Persistence;
    using Seldevel.Settings;
    using IxdaRex.Core.Infrastructure;

    public partial class QueueEventArgs : Remoting.RemotableService, IDisposable, IPingServer
    {
        /// <summary>
        /// These are public const values, so the compiler copies them into any assembly that reads
        /// them. Changing one has no effect in those callers until they are rebuilt.
        /// </summary>
        public const int Version = 1000;
        public const int Compile = 1000;
        public const int Build = 500000;

        /// <summary>
        /// Backing field of DefaultConfigurationID; the constructor fills it from the configuration
        /// it loads.
        /// </summary>
        private string defaultConfigurationID;
        private TimeSpan defaultTraceInterval;
        /// <summary>
        /// Readonly, so it is assigned only in the constructor, and only after DisposeDeployment
        /// has run.
        /// </summary>
        private readonly DatabaseDictionary sessionDatabase;
        private EditorInvoker bgj;
        /// <summary>
        /// The trace manager built in the constructor. LoadResource exposes it, and its
        /// ReduceMethod exceptions reach HideProcess.
        /// </summary>
        private DiskDictionary traceMgr;
        /// <summary>
        /// Starts empty in the constructor; nothing in this part adds to it.
        /// </summary>
        private List<PartitionConverter> summaryInfos;
        private PartitionConverter allTargetsSummary;
        private ISquad currentSquad;
        private ISquad sentinelSquad;
        public Semaphore bgp;
        public Semaphore bgq;
        private readonly StubFactory bgt;
        /// <summary>
        /// Until a caller replaces it, the effective mode is that of the licence GetCurrentLicense
        /// gives, and Free while there is none.
        /// </summary>
        private Func<LicenseStatusMode> bgu;
        private Func<License> bgv;

        /// <summary>
        /// A second settings store rooted at ReplaceOutline. The constructor fixes its last
        /// effective mode to Standard, apart from the licence-driven EffectiveMode.
        /// </summary>
        private readonly SettingStorage bhz;
        /// <summary>
        /// Receives stopTokenSource and stopEvent at construction, so it shares those stop signals
        /// with this instance.
        /// </summary>
        private readonly HistoryCleaner historyCleaner;
        private CancellationTokenSource stopTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Created unsignaled. Each Set releases a single waiting thread and then resets the event
        /// on its own.
        /// </summary>
        private AutoResetEvent stopEvent = new AutoResetEvent(false);
        /// <summary>
        /// Unlike sentinelCollectors, this field is not readonly and starts out null.
        /// </summary>
        private ConcurrentDictionary<string, ConditionAttribute> collectorsById;
        /// <summary>
        /// Readonly and created here, so it is never null, unlike collectorsById before the
        /// constructor assigns Collectors.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConditionAttribute> sentinelCollectors = new ConcurrentDictionary<string, ConditionAttribute>();
        private readonly ActivityDictionary statDefs = new ActivityDictionary(true);
        private Func<ToolbarTable> bib;
        /// <summary>
        /// A plain Dictionary, not a concurrent one. Concurrent writers would need their own
        /// locking, unlike the ConcurrentDictionary fields.
        /// </summary>
        private Dictionary<string, Seldevel.Model.ProgressInfo> loaderProgress = new Dictionary<string, Seldevel.Model.ProgressInfo>();
        private Dictionary<string, PcitureSettings> bid = new Dictionary<string, PcitureSettings>();
        private ConfigSite bie = new ConfigSite();
        /// <summary>
        /// A plain List; it is not thread-safe on its own.
        /// </summary>
        private List<ConditionAttribute> pendingCollectors = new List<ConditionAttribute>();
        private ProjectDesigner aggregationStateChangedHandlers;
        /// <summary>
        /// Created signaled, so the first wait on it returns at once and resets it. A later wait
        /// blocks until something calls Set.
        /// </summary>
        private AutoResetEvent pendingCollectorsSignal = new AutoResetEvent(true);
        /// <summary>
        /// Initializes a new instance of the <see cref="QueueEventArgs"/> class.
        /// </summary>
        public QueueEventArgs(StubFactory productInfo, IServerTransport transport, SettingStorage settingStorage, DatabaseDictionary database, Action threadPrioritySetter, Action sendThreadStarted = null)
            : base(transport, ImageStream.ReduceMethod(78042), true)
        {
            // Readonly; it keeps the product information given to the constructor for the
            // instance's lifetime.
            bgt = productInfo;
            // Goes through the private setter. It has to come first because the next two lines
            // read the store back through the getter.
            SettingStorage = settingStorage;
            // The return value is discarded; only the call itself matters here.
            SettingStorage.GetServerSettings();
            var threshold = SettingStorage.GetServerConfiguration(ConditionStream.keywordsList);
            // The ID and trace interval are copied once from the configuration looked up by
            // ConditionStream.keywordsList. Later edits to that stored configuration do not change
            // these values through this constructor. threshold.Engine must not be null for the
            // next line.
            DefaultConfigurationID = threshold.ID;
            DefaultTraceInterval = threshold.Engine.TraceInterval;

            // Directory.CreateDirectory also creates any missing parent directories. The check
            // makes sure the path exists before bhz is built on it.
            if (!Directory.Exists(ReplaceOutline))
            {
                var directoryInfo = Directory.CreateDirectory(ReplaceOutline);
            }

            // Built on the directory ensured just above.
            bhz = new SettingStorage(ReplaceOutline, PageLayout.keywordsList);
            // A fixed lambda, so this store always reports Standard whatever licence is loaded.
            bhz.GetLastEffectiveMode = () => LicenseStatusMode.Standard;

            // sendThreadStarted defaults to null when the caller omits it, and is passed on
            // unchanged.
            traceMgr = new DiskDictionary(threadPrioritySetter, sendThreadStarted);

            // The packet types this engine sends; the disk dictionary finds each probe's generator
            // among them by the configuration's PingTypeID.
            foreach (var packetType in new[]
            {
                new PacketGenInfo { ID = TemplateService.keywordsList, Name = TemplateService.keywordsList, GenericPacketType = GenericPacketType.ICMP, CreateGenerator = info => new TemplateService(), CreateSettings = info => new TreeNodeCollection() },
                new PacketGenInfo { ID = IconTable.GeneratorName, Name = IconTable.GeneratorName, GenericPacketType = GenericPacketType.UDP, CreateGenerator = info => new IconTable(), CreateSettings = info => new PacketGeneratorSettings() },
                new PacketGenInfo { ID = StubEventArgs.keywordsList, Name = StubEventArgs.keywordsList, GenericPacketType = GenericPacketType.TCP, CreateGenerator = info => new StubEventArgs(), CreateSettings = info => new PartitionTable() },
                new PacketGenInfo { ID = nameof(StreamInfo), Name = nameof(StreamInfo), GenericPacketType = GenericPacketType.ICMP, CreateGenerator = info => new StreamInfo(), CreateSettings = info => new WindowToken() },
                new PacketGenInfo { ID = DeploymentType.keywordsList, Name = DeploymentType.keywordsList, GenericPacketType = GenericPacketType.ICMP, CreateGenerator = info => new DeploymentType(), CreateSettings = info => new DiskTable() }
            })
                if (!DiskDictionary.aib.Exists(info => info.ID == packetType.ID))
                    DisposeDirectory(packetType);
            // The iphlpapi ICMP generator runs on Windows only.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && !DiskDictionary.aib.Exists(info => info.ID == DiskScope.GeneratorName))
                DisposeDirectory(new PacketGenInfo { ID = DiskScope.GeneratorName, Name = DiskScope.GeneratorName, GenericPacketType = GenericPacketType.ICMP, CreateGenerator = info => new DiskScope(), CreateSettings = info => new TreeNodeCollection() });

            // Exceptions raised by the trace manager go to HideProcess, which forwards them to
            // TestProcess subscribers. HideProcess reads the handler field each time it runs, so
            // subscribers added later still receive them.
            traceMgr.ReduceMethod += HideProcess;
            // The new dictionary uses the default string comparer, so keys are matched
            // case-sensitively and by ordinal value.
            Collectors = new ConcurrentDictionary<string, ConditionAttribute>();

            summaryInfos = new List<PartitionConverter>();

            // Initialize our controller actions
            historyCleaner = new HistoryCleaner(
                stopTokenSource,
                stopEvent,
                DisableDialog,
                PublishMemory,
                BuildQueue);

            // This runs before sessionDatabase is assigned on the next line, so during this call
            // sessionDatabase still holds its default null value.
            DisposeDeployment();

            // Only from here on does sessionDatabase hold the database passed in.
            sessionDatabase = database;

            // The three subscriptions follow the assignment. Anything the database raises before
            // this point does not reach these handlers.
            sessionDatabase.SplitClient += BatchBuildDomain;

            sessionDatabase.ReducePlugin += LoadPlugin;

            sessionDatabase.IncreaseAddin += LoadEditor;
        }

        /// <summary>
        /// Gets the last used configuration's identifier.
        /// </summary>
        /// <value>The default configurations identifier.</value>
        public string DefaultConfigurationID
        {
            // Set once in the constructor through the private setter; outside code can only read
            // it.
            get { return defaultConfigurationID; }
            private set { defaultConfigurationID = value; }
        }

        /// <summary>
        /// Gets the default trace interval.
        /// </summary>
        /// <value>The default trace interval.</value>
        public TimeSpan DefaultTraceInterval
        {
            // Holds the trace interval captured from the configuration at construction.
            get { return defaultTraceInterval; }
            private set { defaultTraceInterval = value; }
        }

        public EditorInvoker FormatDialog
        {
            // Read-only exposure; callers cannot replace bgj through this property.
            get { return bgj; }
        }

        public DiskDictionary LoadResource
        {
            // Returns the DiskDictionary created in the constructor, with HideProcess already
            // attached to its ReduceMethod event.
            get { return traceMgr; }
        }

        /// <summary>
        /// Gets or sets the effective mode.
        /// </summary>
        /// <value>The effective mode.</value>
        public Func<LicenseStatusMode> EffectiveMode
        {
            // When no delegate was set, a fallback lambda is returned. It reads bgv each time it
            // runs, so replacing GetCurrentLicense later changes what an already fetched fallback
            // returns. Example: bgv null gives Free, and a licence whose EffectiveMode is Standard
            // gives Standard. Setting this property to null brings the fallback back.
            get { return bgu ?? (() => bgv?.Invoke()?.EffectiveMode ?? LicenseStatusMode.Free); }
            set { bgu = value; }
        }

        /// <summary>
        /// Gets or sets the get current license.
        /// </summary>
        /// <value>The get current license.</value>
        public Func<License> GetCurrentLicense
        {
            // Nothing here checks it; a null value makes EffectiveMode's fallback report Free.
            get { return bgv; }
            set { bgv = value; }
        }

        /// <summary>
        /// Lock-free subscription shared by every event below. The add reads the current delegate,
        /// builds a combined one and publishes it only if the field still holds what was read.
        /// Otherwise it retries, so two threads adding A and B at once both end up in the list
        /// without a lock.
        /// </summary>
        public event ControlSite PublishStream
        {
            add
            {
                ControlSite originalValue;
                ControlSite desiredValue;
                do
                {
                    // The snapshot that the compare-and-swap checks against; it can be null when
                    // nothing is subscribed.
                    originalValue = traceHopEvent;
                    // Delegate.Combine returns a new delegate and leaves the old one unchanged.
                    // Delegate.Combine(null, value) returns value itself.
                    desiredValue = (ControlSite)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref traceHopEvent, desiredValue, originalValue) != originalValue);
            }
            // Delegate.Remove takes out the last matching entry. Removing a handler that is not
            // subscribed returns the same delegate, so the swap succeeds without changing
            // anything. Removing the only handler leaves null.
            remove
            {
                ControlSite originalValue;
                ControlSite desiredValue;
                do
                {
                    originalValue = traceHopEvent;
                    desiredValue = (ControlSite)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref traceHopEvent, desiredValue, originalValue) != originalValue);
            }
        }

        /// <summary>
        /// Raised by UpdateMemory for every trace event args it receives.
        /// </summary>
        private ControlSite traceHopEvent;

        /// <summary>
        /// Same compare-and-swap pattern, over traceCompleteEvent.
        /// </summary>
        public event TemplateAttribute EditEditor
        {
            add
            {
                TemplateAttribute originalValue;
                TemplateAttribute desiredValue;
                do
                {
                    originalValue = traceCompleteEvent;
                    desiredValue = (TemplateAttribute)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref traceCompleteEvent, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                TemplateAttribute originalValue;
                TemplateAttribute desiredValue;
                do
                {
                    originalValue = traceCompleteEvent;
                    desiredValue = (TemplateAttribute)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref traceCompleteEvent, desiredValue, originalValue) != originalValue);
            }
        }

        /// <summary>
        /// UpdateMemory raises this only when args.TraceComplete is true.
        /// </summary>
        private TemplateAttribute traceCompleteEvent;

        /// <summary>
        /// Same pattern, over nextTraceStartedEvent; LoadPackage raises it.
        /// </summary>
        public event CommandFactory FormatPartition
        {
            add
            {
                CommandFactory originalValue;
                CommandFactory desiredValue;
                do
                {
                    originalValue = nextTraceStartedEvent;
                    desiredValue = (CommandFactory)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref nextTraceStartedEvent, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                CommandFactory originalValue;
                CommandFactory desiredValue;
                do
                {
                    originalValue = nextTraceStartedEvent;
                    desiredValue = (CommandFactory)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref nextTraceStartedEvent, desiredValue, originalValue) != originalValue);
            }
        }

        private CommandFactory nextTraceStartedEvent;

        /// <summary>
        /// Same compare-and-swap subscription pattern, over collectionStatusEvent.
        /// </summary>
        public event ClientStream CollectionStatusEvent
        {
            add
            {
                ClientStream originalValue;
                ClientStream desiredValue;
                do
                {
                    originalValue = collectionStatusEvent;
                    desiredValue = (ClientStream)Delegate.Combine(originalValue, value);
                }while (Interlocked.CompareExchange(ref collectionStatusEvent, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                ClientStream originalValue;
                ClientStream desiredValue;
                do
                {
                    originalValue = collectionStatusEvent;
                    desiredValue = (ClientStream)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref collectionStatusEvent, desiredValue, originalValue) != originalValue);
            }
        }

        private ClientStream collectionStatusEvent;

        /// <summary>
        /// Same pattern, over settingsChangedEvent.
        /// </summary>
        public event OutlineDictionary SettingsChangedEvent
        {
            add
            {
                OutlineDictionary originalValue;
                OutlineDictionary desiredValue;
                do
                {
                    originalValue = settingsChangedEvent;
                    desiredValue = (OutlineDictionary)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref settingsChangedEvent, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                OutlineDictionary originalValue;
                OutlineDictionary desiredValue;
                do
                {
                    originalValue = settingsChangedEvent;
                    desiredValue = (OutlineDictionary)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref settingsChangedEvent, desiredValue, originalValue) != originalValue);
            }
        }

        private OutlineDictionary settingsChangedEvent;

        /// <summary>
        /// Same pattern over bhb. Subscribers here receive the exceptions that HideProcess forwards
        /// from the trace manager.
        /// </summary>
        public event OutlineLayout TestProcess
        {
            add
            {
                OutlineLayout originalValue;
                OutlineLayout desiredValue;
                do
                {
                    originalValue = bhb;
                    desiredValue = (OutlineLayout)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhb, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                OutlineLayout originalValue;
                OutlineLayout desiredValue;
                do
                {
                    originalValue = bhb;
                    desiredValue = (OutlineLayout)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhb, desiredValue, originalValue) != originalValue);
            }
        }

        /// <summary>
        /// Read by HideProcess, which hands it the exception.
        /// </summary>
        private OutlineLayout bhb;

        /// <summary>
        /// Same pattern, over bhc.
        /// </summary>
        public event Action<Exception> FormatAssembly
        {
            add
            {
                Action<Exception> originalValue;
                Action<Exception> desiredValue;
                do
                {
                    originalValue = bhc;
                    desiredValue = (Action<Exception>)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhc, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                Action<Exception> originalValue;
                Action<Exception> desiredValue;
                do
                {
                    originalValue = bhc;
                    desiredValue = (Action<Exception>)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhc, desiredValue, originalValue) != originalValue);
            }
        }

        private Action<Exception> bhc;

        /// <summary>
        /// Same pattern over bhd; FreePage raises it with an exception.
        /// </summary>
        public event Action<Exception> CheckBitmap
        {
            add
            {
                Action<Exception> originalValue;
                Action<Exception> desiredValue;
                do
                {
                    originalValue = bhd;
                    desiredValue = (Action<Exception>)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhd, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                Action<Exception> originalValue;
                Action<Exception> desiredValue;
                do
                {
                    originalValue = bhd;
                    desiredValue = (Action<Exception>)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhd, desiredValue, originalValue) != originalValue);
            }
        }

        private Action<Exception> bhd;

        /// <summary>
        /// Same pattern, over routeChangedEvent.
        /// </summary>
        public event AspectType RouteChangedEvent
        {
            add
            {
                AspectType originalValue;
                AspectType desiredValue;
                do
                {
                    originalValue = routeChangedEvent;
                    desiredValue = (AspectType)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref routeChangedEvent, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                AspectType originalValue;
                AspectType desiredValue;
                do
                {
                    originalValue = routeChangedEvent;
                    desiredValue = (AspectType)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref routeChangedEvent, desiredValue, originalValue) != originalValue);
            }
        }

        private AspectType routeChangedEvent;

        public event TextFileStack CloseActivator
        {
            add
            {
                TextFileStack originalValue;
                TextFileStack desiredValue;
                do
                {
                    originalValue = bhf;
                    desiredValue = (TextFileStack)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhf, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                TextFileStack originalValue;
                TextFileStack desiredValue;
                do
                {
                    originalValue = bhf;
                    desiredValue = (TextFileStack)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhf, desiredValue, originalValue) != originalValue);
            }
        }

        private TextFileStack bhf;

        /// <summary>
        /// Same pattern over bhg; its handlers receive a ConditionAttribute.
        /// </summary>
        public event Action<ConditionAttribute> DisconnectImage
        {
            add
            {
                Action<ConditionAttribute> originalValue;
                Action<ConditionAttribute> desiredValue;
                do
                {
                    originalValue = bhg;
                    desiredValue = (Action<ConditionAttribute>)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhg, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                Action<ConditionAttribute> originalValue;
                Action<ConditionAttribute> desiredValue;
                do
                {
                    originalValue = bhg;
                    desiredValue = (Action<ConditionAttribute>)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhg, desiredValue, originalValue) != originalValue);
            }
        }

        private Action<ConditionAttribute> bhg;

        /// <summary>
        /// Same pattern, over sessionPersistenceUpdated.
        /// </summary>
        public event ServerOptions SessionPersistenceUpdated
        {
            add
            {
                ServerOptions originalValue;
                ServerOptions desiredValue;
                do
                {
                    originalValue = sessionPersistenceUpdated;
                    desiredValue = (ServerOptions)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref sessionPersistenceUpdated, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                ServerOptions originalValue;
                ServerOptions desiredValue;
                do
                {
                    originalValue = sessionPersistenceUpdated;
                    desiredValue = (ServerOptions)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref sessionPersistenceUpdated, desiredValue, originalValue) != originalValue);
            }
        }

        private ServerOptions sessionPersistenceUpdated;

        /// <summary>
        /// Same pattern, over squadListUpdated.
        /// </summary>
        public event ServerConverter SquadListUpdated
        {
            add
            {
                ServerConverter originalValue;
                ServerConverter desiredValue;
                do
                {
                    originalValue = squadListUpdated;
                    desiredValue = (ServerConverter)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref squadListUpdated, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                ServerConverter originalValue;
                ServerConverter desiredValue;
                do
                {
                    originalValue = squadListUpdated;
                    desiredValue = (ServerConverter)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref squadListUpdated, desiredValue, originalValue) != originalValue);
            }
        }

        private ServerConverter squadListUpdated;

        public event SymbolCollection SquadStartedRunning
        {
            add
            {
                SymbolCollection originalValue;
                SymbolCollection desiredValue;
                do
                {
                    originalValue = squadStartedRunning;
                    desiredValue = (SymbolCollection)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref squadStartedRunning, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                SymbolCollection originalValue;
                SymbolCollection desiredValue;
                do
                {
                    originalValue = squadStartedRunning;
                    desiredValue = (SymbolCollection)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref squadStartedRunning, desiredValue, originalValue) != originalValue);
            }
        }

        private SymbolCollection squadStartedRunning;

        /// <summary>
        /// Same pattern, over summaryListUpdated.
        /// </summary>
        public event PageManager SummaryListUpdated
        {
            add
            {
                PageManager originalValue;
                PageManager desiredValue;
                do
                {
                    originalValue = summaryListUpdated;
                    desiredValue = (PageManager)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref summaryListUpdated, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                PageManager originalValue;
                PageManager desiredValue;
                do
                {
                    originalValue = summaryListUpdated;
                    desiredValue = (PageManager)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref summaryListUpdated, desiredValue, originalValue) != originalValue);
            }
        }

        private PageManager summaryListUpdated;

        /// <summary>
        /// Same pattern, over magnetoClientChanged.
        /// </summary>
        public event DeviceOptions MagnetoClientChanged
        {
            add
            {
                DeviceOptions originalValue;
                DeviceOptions desiredValue;
                do
                {
                    originalValue = magnetoClientChanged;
                    desiredValue = (DeviceOptions)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoClientChanged, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                DeviceOptions originalValue;
                DeviceOptions desiredValue;
                do
                {
                    originalValue = magnetoClientChanged;
                    desiredValue = (DeviceOptions)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoClientChanged, desiredValue, originalValue) != originalValue);
            }
        }

        private DeviceOptions magnetoClientChanged;

        public event StreamToken MagnetoConnectionChanged
        {
            add
            {
                StreamToken originalValue;
                StreamToken desiredValue;
                do
                {
                    originalValue = magnetoConnectionChanged;
                    desiredValue = (StreamToken)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoConnectionChanged, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                StreamToken originalValue;
                StreamToken desiredValue;
                do
                {
                    originalValue = magnetoConnectionChanged;
                    desiredValue = (StreamToken)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoConnectionChanged, desiredValue, originalValue) != originalValue);
            }
        }

        private StreamToken magnetoConnectionChanged;

        /// <summary>
        /// Same pattern, over sentinelConnectionChanged.
        /// </summary>
        public event DriveSettings SentinelConnectionChanged
        {
            add
            {
                DriveSettings originalValue;
                DriveSettings desiredValue;
                do
                {
                    originalValue = sentinelConnectionChanged;
                    desiredValue = (DriveSettings)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref sentinelConnectionChanged, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                DriveSettings originalValue;
                DriveSettings desiredValue;
                do
                {
                    originalValue = sentinelConnectionChanged;
                    desiredValue = (DriveSettings)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref sentinelConnectionChanged, desiredValue, originalValue) != originalValue);
            }
        }

        private DriveSettings sentinelConnectionChanged;

        public event DirectoryConverter MagnetoSentinelOnlineStatusChanged
        {
            add
            {
                DirectoryConverter originalValue;
                DirectoryConverter desiredValue;
                do
                {
                    originalValue = magnetoSentinelOnlineStatusChanged;
                    desiredValue = (DirectoryConverter)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoSentinelOnlineStatusChanged, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                DirectoryConverter originalValue;
                DirectoryConverter desiredValue;
                do
                {
                    originalValue = magnetoSentinelOnlineStatusChanged;
                    desiredValue = (DirectoryConverter)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoSentinelOnlineStatusChanged, desiredValue, originalValue) != originalValue);
            }
        }

        private DirectoryConverter magnetoSentinelOnlineStatusChanged;

        public event ActionHelper MagnetoClientConnectionChanged
        {
            add
            {
                ActionHelper originalValue;
                ActionHelper desiredValue;
                do
                {
                    originalValue = magnetoClientConnectionChanged;
                    desiredValue = (ActionHelper)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoClientConnectionChanged, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                ActionHelper originalValue;
                ActionHelper desiredValue;
                do
                {
                    originalValue = magnetoClientConnectionChanged;
                    desiredValue = (ActionHelper)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref magnetoClientConnectionChanged, desiredValue, originalValue) != originalValue);
            }
        }

        private ActionHelper magnetoClientConnectionChanged;

        /// <summary>
        /// Same pattern, over sentinelOfflineNotification.
        /// </summary>
        public event FunctionTree SentinelOfflineNotification
        {
            add
            {
                FunctionTree originalValue;
                FunctionTree desiredValue;
                do
                {
                    originalValue = sentinelOfflineNotification;
                    desiredValue = (FunctionTree)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref sentinelOfflineNotification, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                FunctionTree originalValue;
                FunctionTree desiredValue;
                do
                {
                    originalValue = sentinelOfflineNotification;
                    desiredValue = (FunctionTree)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref sentinelOfflineNotification, desiredValue, originalValue) != originalValue);
            }
        }

        private FunctionTree sentinelOfflineNotification;

        public event ActivatorCollection SentinelLndDeviceDataReceived
        {
            add
            {
                ActivatorCollection originalValue;
                ActivatorCollection desiredValue;
                do
                {
                    originalValue = sentinelLndDeviceDataReceived;
                    desiredValue = (ActivatorCollection)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref sentinelLndDeviceDataReceived, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                ActivatorCollection originalValue;
                ActivatorCollection desiredValue;
                do
                {
                    originalValue = sentinelLndDeviceDataReceived;
                    desiredValue = (ActivatorCollection)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref sentinelLndDeviceDataReceived, desiredValue, originalValue) != originalValue);
            }
        }

        private ActivatorCollection sentinelLndDeviceDataReceived;

        /// <summary>
        /// Same pattern, over bhs.
        /// </summary>
        public event ActivityService MagHubProtocolConfigured
        {
            add
            {
                ActivityService originalValue;
                ActivityService desiredValue;
                do
                {
                    originalValue = bhs;
                    desiredValue = (ActivityService)Delegate.Combine(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhs, desiredValue, originalValue) != originalValue);
            }
            remove
            {
                ActivityService originalValue;
                ActivityService desiredValue;
                do
                {
                    originalValue = bhs;
                    desiredValue = (ActivityService)Delegate.Remove(originalValue, value);
                } while (Interlocked.CompareExchange(ref bhs, desiredValue, originalValue) != originalValue);
            }
        }

        private ActivityService bhs;

        /// <summary>
        /// Gets the setting storage.
        /// </summary>
        /// <value>The setting storage.</value>
        public SettingStorage SettingStorage
        {
            // Assigned in the constructor before anything reads it; the setter is private.
            get { return settingStorage; }
            private set { settingStorage = value; }
        }

        private SettingStorage settingStorage;

        /// <summary>
        /// Gets or sets the DNS resolver.
        /// </summary>
        /// <value>The DNS resolver.</value>
        public ProjectCollection DnsResolver
        {
            // Public get and set with no checks, so it may be null until a caller assigns it.
            get { return dnsResolver; }
            set { dnsResolver = value; }
        }

        private ProjectCollection dnsResolver;

        /// <summary>
        /// Gets or sets the set exception bundle system states.
        /// </summary>
        /// <value>The set exception bundle system states.</value>
        public PcitureConverter SetExceptionBundleSystemStates
        {
            // Settable by any caller with no validation; it may be null.
            get { return setExceptionBundleSystemStates; }
            set { setExceptionBundleSystemStates = value; }
        }

        private PcitureConverter setExceptionBundleSystemStates;

        #region Event Invoking Methods

        /// <summary>
        /// The handler field is copied to a local first. A concurrent remove between the null check
        /// and the call then cannot leave a null to invoke.
        /// </summary>
        private void HideProcess(Exception exception)
        {
            // Raises TestProcess, whose backing field is bhb.
            var ev = bhb;
            if (ev != null)
            {
                ev(exception);
            }
        }

        /// <summary>
        /// Same local-copy guard, raising CheckBitmap through bhd.
        /// </summary>
        private void FreePage(Exception exception)
        {
            var ev = bhd;
            if (ev != null)
            {
                ev(exception);
            }
        }

        #endregion Event Invoking Methods

        /// <summary>
        /// Both events get the same args object. If args.TraceComplete is false only PublishStream
        /// handlers run, and if it is true EditEditor handlers run after them. A handler that
        /// throws stops the remaining handlers and the second event, because the exception
        /// propagates out of the multicast call.
        /// </summary>
        protected virtual void UpdateMemory(ITraceEventArgs args)
        {
            var ev = traceHopEvent;
            if (ev != null)
            {
                ev(args);
            }

            // This branch requires a non-null argument. A null args throws here, after the
            // first event has already fired.
            if (args.TraceComplete)
            {
                var e2 = traceCompleteEvent;
                if (e2 != null)
                {
                    e2(args);
                }
            }
        }

        protected virtual void LoadPackage(INextTraceStartedEventArgs args)
        {
            // Local copy, so the null check and the call see the same delegate.
            var ev = nextTraceStartedEvent;
            if (ev != null)
            {
                ev(args);
            }
        }
    }
}
