/*
 * Keeps two hub client connections in step with the cloud server settings, _Sentinel (a
 * LineInvoker) and _Magneto (a PcitureEditor), and relays what they receive to this class's
 * events. DeleteDevice, which the constructor also runs once, rebuilds either connection when its
 * settings no longer match, seeding a per-ID last-message counter in the shared client settings.
 * Requests arriving through _Magneto create sessions and configurations via SaveStore and the
 * session factory. CloneNetwork then streams a session's hosts, routes, comments and sample sets
 * back through _Magneto, while GenerateConfig applies batch updates from _Sentinel to a local
 * session through the recursive GeneratePath. Each settings object is locked while it is read,
 * changed and saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Seldevel;
using Seldevel.Controller;
using Seldevel.ExceptionManagement;
using Seldevel.Model;
using Seldevel.PacketGenerator;
using Seldevel.Settings.Server;
using Newtonsoft.Json;
using Seldevel.Settings;
using MagHubShared;
using MagHubShared.Messaging.Messages;
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    /// <summary>
    /// Each connection is replaced rather than mutated: a settings mismatch shuts the old client
    /// down (OrderWindow), nulls the field and builds a new one with fresh subscriptions.
    /// </summary>
    public class EditorInvoker
    {
        /// <summary>
        /// Null whenever the Sentinel-client setting is off or its token could not be parsed;
        /// handlers check for null because OrderWindow and BuildSolution can change it while
        /// messages are still arriving.
        /// </summary>
        private PcitureEditor _Magneto;
        /// <summary>
        /// Null whenever the Magneto-client setting is off or its token is missing; GenerateConfig
        /// throws while it is null.
        /// </summary>
        private LineInvoker _Sentinel;
        private readonly SettingStorage _ServerSettingsStorage;
        private readonly SettingStorage _UserDataSettingsStorage;
        private readonly EmulatorLayout _SessionFactory;
        private readonly FormTree _WindowMap;
        /// <summary>
        /// Known packet types; SaveStore falls back to one of these when a configuration names a
        /// ping type ID that is not in this list.
        /// </summary>
        private readonly List<PacketGenInfo> _PingTypes;
        /// <summary>
        /// Built with a 300 ms span and ReduceBitmap as its callback, which forwards to
        /// UncheckGroup.
        /// </summary>
        private readonly RegistryEventArgs _ExceptionThrottle;

        public EditorInvoker(
            List<PacketGenInfo> pingTypes,
            SettingStorage serverSettings,
            SettingStorage userDataSettings,
            EmulatorLayout sessionFactory,
            FormTree windowMap )
        {
            _PingTypes = pingTypes;
            _UserDataSettingsStorage = userDataSettings;
            _ServerSettingsStorage = serverSettings;
            _SessionFactory = sessionFactory;
            _WindowMap = windowMap;

            // Created before DeleteDevice runs, so the field is already set while the first
            // connections are being built.
            _ExceptionThrottle = new RegistryEventArgs( TimeSpan.FromMilliseconds( 300 ), ReduceBitmap );

            // Builds the initial connections from the stored settings without bringing any window
            // forward; errors go to UncheckGroup, which has no subscribers yet at this point.
            DeleteDevice( false );
        }

        /// <summary>
        /// Raised from DetachCommand's finally block only when the _Sentinel connection was added,
        /// removed or replaced.
        /// </summary>
        public event DeviceOptions ReduceMethod;
        public event Action<Exception> UncheckGroup;
        public event Action<Exception> UpdateMemory;
        public event Action<StreamConnectionResult> LoadPackage;
        public event Action<StreamConnectionResult, PcitureEditor> ClearOutline;
        public event Action ClearTemplate;
        public event Action<PcitureEditor> IncreaseActivity;
        public event Action<SentinelDeletedMessage> UnregisterView;
        public event Action<SentinelSessionSyncState[]> HidePage;
        public event Action<SessionDeletedMessage> TestDirectory;
        public event Action<SentinelDeletedMessage> LoadBitmap;
        public event ActionHelper SplitClient;
        /// <summary>
        /// Invoked without a null check by the exception handler CloneNetwork attaches, so it must
        /// be assigned before any collector exception can occur.
        /// </summary>
        public Func<Exception, ExceptionBundle> CreateBundleFromException { get; set; }
        public event FunctionTree ReducePlugin;
        public event DirectoryConverter IncreaseAddin;
        public event Action<LndRequestMessage> DisconnectLine;
        public event Action<LndStopMessage> GenerateFile;
        public event Action<AdminSessionAppropriationMessage> CleanFile;
        public event Action<LndDataMessage> AddOptions;
        /// <summary>
        /// Receives the config URL returned by a successful license check, with true as the second
        /// argument.
        /// </summary>
        public Action<string, bool> UseMagHubConfigUrlRequest { get; set; }
        /// <summary>
        /// Returns _Magneto as it is now, which may be null.
        /// </summary>
        public PcitureEditor SearchSelection { get { return _Magneto; } }

        public LineInvoker OrderIcon { get { return _Sentinel; } }

        /// <summary>
        /// The web interface's port, user name and password, which the Sentinel links the hub
        /// sends point back to.
        /// </summary>
        public int PrimaryPort { get { return _ServerSettingsStorage.GetServerSettings().WebServerSettings.Port; } }

        /// <summary>
        /// Like PrimaryPort, it reads the server settings again on each access rather than caching
        /// them.
        /// </summary>
        public string EncryptLine { get { return _ServerSettingsStorage.GetServerSettings().WebServerSettings.Username; } }

        public string ListNode { get { return _ServerSettingsStorage.GetServerSettings().WebServerSettings.Password; } }

        /// <summary>
        /// Resolves a license entitlement: on success it passes the returned config URL to
        /// UseMagHubConfigUrlRequest and returns true. On failure it throws, so the method never
        /// returns false.
        /// </summary>
        public async Task<bool> BatchBuildDirectory( string email, string password, string hostname )
        {
            using( var client = new HttpClient() )
            {
                // The licensing service's validate-key address is a setting of the overrides file.
                var magHubConfigRequest = new UriBuilder( FileService.ReduceMethod.Value<string>( "LicenseKeyValidateUrl" ) );
                // email, password and hostname go under the key, product and fingerprint entries,
                // in that order.
                magHubConfigRequest.AppendToPath( new Dictionary<string, string>
                {
                    {"meta[key]", email},
                    {"meta[scope][product]", password},
                    {"meta[scope][fingerprint]", hostname},
                } );
                var magHubConfigUrl = magHubConfigRequest.ToString();
                // HTTP and network failures surface as exceptions from GetStringAsync, and the
                // method does not catch them.
                var responseString = await client.GetStringAsync( magHubConfigUrl );
                var result = JsonConvert.DeserializeObject<LicenseKeyEntitlementResponse>( responseString );
                // A rejected key becomes an exception carrying the service's own error text, so
                // callers handle bad keys and transport failures the same way.
                if( !result.Success )
                {
                    throw new Exception( "MagHub license failed: " + result.ErrorMessage );
                }

                UseMagHubConfigUrlRequest( result.MagnetoConfigUrl, true );
                return true;
            }
        }

        /// <summary>
        /// Reports every outcome as a string instead of throwing: "Success", a validation message,
        /// the hub's error text, or the message of any exception caught by the outer handler.
        /// </summary>
        public async Task<string> ExtractAssembly( string configUrl, string configID, ReferenceEditor configMode )
        {
            try
            {
                StreamScope token = null;

                // A URL that does not parse stops the call here, before any network request.
                if( !StreamScope.IncreaseActivity( configUrl, out token ) )
                {
                    return "\"configUrl\" invalid";
                }

                // The token's own mode must equal the requested one. For example, a token parsed
                // in a different mode with configMode Start returns the "only supports" message.
                if( token.Mode != configMode )
                {
                    return string.Format( "This command only supports configMode = \"{0}\"", configMode );
                }

                using( var client = new HttpClient() )
                {
                    Uri connectUri;
                    // Start mode builds a URI with an extra argument from
                    // PluginLoader.ResetData(0); every other mode uses the path form without it.
                    if( configMode == ReferenceEditor.Start )
                    {
                        connectUri = StoreQueue.BuildUri( token.MagHubServer, token.UniqueID, token.SecurityKey, configID, "APP_ID", PluginLoader.ResetData( 0 ) );
                    }
                    else
                    {
                        connectUri = StoreQueue.BuildPathUri( token.MagHubServer, token.UniqueID, token.SecurityKey, configID, "APP_ID" );
                    }

                    var result = await client.GetAsync( connectUri );
                    // A non-success status code throws here, and the outer catch turns it into its
                    // message string.
                    result.EnsureSuccessStatusCode();
                    var responseBodyString = await result.Content.ReadAsStringAsync();
                    // The inner catch covers JSON that does not fit StubOptions and a body that
                    // deserializes to null, whose Success access would throw.
                    try
                    {
                        var @object = JsonConvert.DeserializeObject<StubOptions>( responseBodyString );
                        if( @object.Success )
                        {
                            return "Success";
                        }

                        return "Unable to complete request: " + @object.ErrorMessage;
                    }
                    catch
                    {
                        return "Unable to complete request: MagHub response format incorrect.";
                    }
                }
            }
            catch( Exception e )
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Reconciles both connections with the current settings, _Sentinel first and then
        /// _Magneto. Each step catches its own errors, so a failure in the first still lets the
        /// second run.
        /// </summary>
        public void DeleteDevice( bool bringMainWindowToFront )
        {
            DetachCommand( bringMainWindowToFront );
            OrderWindow( bringMainWindowToFront );
        }

        /// <summary>
        /// Central error sink: subscription errors, client errors and reconcile failures all end up
        /// on UncheckGroup through here.
        /// </summary>
        private void AttachCondition( Exception exception )
        {
            var eh = UncheckGroup;
            eh?.Invoke( exception );
        }

        /// <summary>
        /// Reconciles _Sentinel with CloudServerSettings in four ordered checks: a missing token,
        /// client mode turned off, a token that no longer matches, then building a new client. Each
        /// check sees the field state the earlier checks left, so reordering them changes which
        /// client survives.
        /// </summary>
        private void DetachCommand( bool bringMainWindowToFront )
        {
            var connectionsChanged = false;
            try // this if statement contains all of the different logical options for this function, in order of preference
            {
                var serverSettings = _ServerSettingsStorage.GetServerSettings().CloudServerSettings;

                StreamScope magnetoTokenTest;
                // The boolean result is ignored; only whether the out token ends up null is used
                // below.
                StreamScope.IncreaseActivity( serverSettings.MagnetoConfigProtocolUrl, out magnetoTokenTest ); // initialize for later

                // With client mode on and no token, the existing client is shut down first and the
                // throw is then reported through AttachCondition. The finally block still raises
                // ReduceMethod for that shutdown.
                if( magnetoTokenTest == null )
                {
                    if( serverSettings.IsMagnetoClient )
                    {
                        if( _Sentinel != null )
                        {
                            _Sentinel.OrderWindow();
                            _Sentinel = null;
                            connectionsChanged = true;
                        }
                        throw new Exception( "\"magnetoConfigProtocolUrl\" can't be empty if \"MagnetoEnabled\" is true" );
                    }
                }
                if( !serverSettings.IsMagnetoClient && _Sentinel != null )
                {
                    // not a magneto client and we had a client previously, so we need to disconnect and reset
                    _Sentinel.OrderWindow();
                    _Sentinel = null;
                    connectionsChanged = true;
                }
                if( serverSettings.IsMagnetoClient && _Sentinel != null )
                {
                    // When the running client does not match the newly parsed token, it is closed
                    // so the last block builds a replacement for the new one.
                    if( _Sentinel.le != magnetoTokenTest )
                    {
                        // we are currently connected to a magneto client but we want to configure a different one
                        _Sentinel.OrderWindow();
                        _Sentinel = null;
                        connectionsChanged = true;
                    }
                }
                // The token is non-null here, because a null token with client mode on threw
                // above, so magnetoID is a real key for the dictionary lookup.
                if( serverSettings.IsMagnetoClient && _Sentinel == null )
                {
                    // we are client, no current client configured, so config that client up
                    var magnetoID = magnetoTokenTest != null ? magnetoTokenTest.UniqueID : null;
                    var magHubClientSettings = _ServerSettingsStorage.GetMagHubClientSettings();

                    long lastMagnetoMessageID;
                    // The lock on the shared settings object keeps the lookup, insert and save
                    // together. When the ID is new, lastMagnetoMessageID stays at TryGetValue's
                    // default of 0, which matches the stored entry.
                    lock( magHubClientSettings )
                    {
                        if( !magHubClientSettings.MagnetoLastMessageIDs.TryGetValue( magnetoID, out lastMagnetoMessageID ) )
                        {
                            magHubClientSettings.MagnetoLastMessageIDs.Add( magnetoID, 0 );
                            _ServerSettingsStorage.SaveMagHubClientSettings( magHubClientSettings );
                        }
                    }

                    _Sentinel = new LineInvoker( magnetoTokenTest, PackageManager.ProductInfo.ReduceMethod, lastMagnetoMessageID, _WindowMap );
                    // Handlers are attached before SplitClient runs, so events raised during
                    // startup are already forwarded.
                    _Sentinel.lm += AttachCondition;
                    _Sentinel.LoadPackage += EditMemory;
                    _Sentinel.UpdateMemory += AddBuilder;
                    // Each message type goes to its own private forwarder; an error on any of
                    // these streams is reported through AttachCondition.
                    var d1 = _Sentinel.lt.OfType<ClientOnlineStatusChangeMessage>().Subscribe( QuoteMenu, AttachCondition );
                    _Sentinel.lt.OfType<SessionDeletedMessage>().Subscribe( ResolveStore, AttachCondition );
                    var d2 = _Sentinel.lt.OfType<SentinelDeletedMessage>().Subscribe( ProcessPlugin, AttachCondition );
                    _Sentinel.lt.OfType<NotificationAboutOfflineSentinelMessage>().Subscribe( TestActivity, AttachCondition );
                    var d3 = _Sentinel.lt.OfType<LndDataMessage>().Subscribe( JoinSymbol, AttachCondition );
                    var d4 = _Sentinel.lt.OfType<AdminSessionAppropriationMessage>().Subscribe( BatchBuildPane, AttachCondition );
                    _Sentinel.ClearTemplate += ListNodeState;

                    if( bringMainWindowToFront )
                    {
                        _Sentinel.SplitClient();
                    }

                    // Marks the new client as a change so the finally block raises ReduceMethod
                    // once, even when an old client was also removed on this pass.
                    connectionsChanged = true;
                }
            }
            catch( Exception ex )
            {
                AttachCondition( ex );
            }
            finally
            {
                // Runs after success and after a caught exception alike, so listeners hear about a
                // client that was torn down before a throw.
                if( connectionsChanged )
                {
                    ReduceMethod?.Invoke();
                }
            }
        }

        private void JoinSymbol( LndDataMessage msg )
        {
            AddOptions?.Invoke( msg );
        }

        /// <summary>
        /// Copies the message fields into SentinelOfflineNotificationArgs so ReducePlugin
        /// subscribers do not depend on the message type.
        /// </summary>
        private void TestActivity( NotificationAboutOfflineSentinelMessage msg )
        {
            ReducePlugin?.Invoke( new SentinelOfflineNotificationArgs {
                IsConfigured = msg.IsConfigured,
                SentinelID = msg.SentinelID,
                SessionID = msg.SessionID,
                Message = msg.Message
            } );
        }

        private void QuoteMenu( ClientOnlineStatusChangeMessage msg )
        {
            IncreaseAddin?.Invoke( new MagnetoSentinelOnlineStatusChangedArgs {SentinelUniqueID = msg.ClientUniqueID, IsOnline = msg.IsOnline} );
        }

        /// <summary>
        /// Mirrors DetachCommand for _Magneto using the Sentinel settings, except that it checks
        /// client mode first and raises no change event.
        /// </summary>
        private void OrderWindow( bool bringMainWindowToFront )
        {
            try
            {
                var serverSettings = _ServerSettingsStorage.GetServerSettings().CloudServerSettings;
                StreamScope magnetoToken;
                StreamScope.IncreaseActivity( serverSettings.SentinelConfigProtocolUrl, out magnetoToken );

                // Runs before the token check, so switching client mode off tears the client down
                // even when the URL is also empty.
                if( !serverSettings.IsSentinelClient )
                {
                    // no client desired, so check if one is connected and then disconnect it
                    _Magneto?.OrderWindow();
                    _Magneto = null;
                }
                if( magnetoToken == null )
                {
                    if( serverSettings.IsSentinelClient )
                    {
                        if( _Magneto != null )
                        {
                            _Magneto.OrderWindow();
                            _Magneto = null;
                        }
                        // Thrown after the old client has been closed; the catch below hands it to
                        // AttachCondition.
                        throw new Exception( "\"magnetoConfigProtocolUrl\" can't be empty if \"MagnetoEnabled\" is true" );
                    }
                }
                if( serverSettings.IsSentinelClient && _Magneto != null )
                {
                    if( _Magneto.le != magnetoToken )
                    {
                        // we are currently connected to a magneto client but we want to configure a different one
                        _Magneto.OrderWindow();
                        _Magneto = null;
                    }
                }
                if( serverSettings.IsSentinelClient && _Magneto == null )
                {
                    // we are client, no current client configured, so config that client up
                    var magnetoID = magnetoToken == null ? null : magnetoToken.UniqueID;
                    var magHubClientSettings = _ServerSettingsStorage.GetMagHubClientSettings();
                    long lastMagnetoMessageID;

                    // Same seeding rule as DetachCommand but in SentinelLastMessageIDs: a
                    // first-time ID starts at 0 and is saved right away.
                    lock( magHubClientSettings )
                    {
                        if( !magHubClientSettings.SentinelLastMessageIDs.TryGetValue( magnetoID, out lastMagnetoMessageID ) )
                        {
                            magHubClientSettings.SentinelLastMessageIDs.Add( magnetoID, 0 );
                            _ServerSettingsStorage.SaveMagHubClientSettings( magHubClientSettings );
                        }
                    }

                    _Magneto = new PcitureEditor( magnetoToken, PackageManager.ProductInfo.ReduceMethod, lastMagnetoMessageID );

                    // Order errors, session sync states, connection and connection-result events
                    // are wired to forwarders before SplitClient can raise any of them.
                    _Magneto.Order += AttachCondition;
                    _Magneto.CheckActivator += EnablePlugin;
                    _Magneto.LoadPackage += SaveBuilder;
                    _Magneto.UpdateMemory += EnablePage;
                    var d1 = _Magneto.mk.OfType<SentinelDeletedMessage>().Subscribe( BuildSolution, AttachCondition );
                    // Session-creation requests go to CheckActivator, which runs asynchronously
                    // and replies through _Magneto.
                    _Magneto.mk.OfType<CreateNewSessionRequestMessage>().Subscribe( CheckActivator, AttachCondition );
                    var d2 = _Magneto.mk.OfType<LndRequestMessage>().Subscribe( QuoteLine, AttachCondition );
                    var d3 = _Magneto.mk.OfType<LndStopMessage>().Subscribe( Order, AttachCondition );
                    var d4 = _Magneto.mk.OfType<AdminSessionAppropriationMessage>().Subscribe( BatchBuildPane, AttachCondition );

                    if( bringMainWindowToFront )
                    {
                        _Magneto.SplitClient();
                    }
                }
            }
            catch( Exception ex )
            {
                AttachCondition( ex );
            }
        }

        /// <summary>
        /// Shuts the current _Magneto client down before telling UnregisterView subscribers, but
        /// leaves the field set.
        /// </summary>
        private void BuildSolution( SentinelDeletedMessage obj )
        {
            _Magneto.OrderWindow();
            UnregisterView?.Invoke( obj );
        }

        private void EnablePlugin( SentinelSessionSyncState[] obj )
        {
            HidePage?.Invoke( obj );
        }

        /// <summary>
        /// Inserts or updates a stored configuration: an existing entry with the same ID is
        /// overwritten in place from configJson; otherwise a new entry is added and then filled.
        /// The ping type is then checked against _PingTypes, and the whole settings object is saved
        /// while the lock is held.
        /// </summary>
        public ServerConfiguration SaveStore( string configId, string configJson, string configPacketType )
        {
            ServerConfiguration configuration;

            var serverSettings = _UserDataSettingsStorage.GetServerSettings();

            lock( serverSettings )
            {
                configuration = serverSettings.Configurations.FirstOrDefault( c => c.ID == configId );
                if( configuration != null )
                {
                    SettingsBase.DeserializeInto( configJson, configuration );
                }
                else
                {
                    // The new configuration gets its fields, ID included, only from configJson;
                    // configId is not assigned here, so a later lookup by configId finds it only
                    // if the JSON carries that ID.
                    configuration = new ServerConfiguration();
                    serverSettings.Configurations.Add( configuration );
                    SettingsBase.DeserializeInto( configJson, configuration );
                }

                // A ping type ID missing from the known list is replaced by
                // MemoryLayout.UncheckGroup's pick for configPacketType, so a saved configuration
                // refers to a listed type whenever that pick is listed.
                if( _PingTypes.Any( c => c.ID == configuration.Engine.PingTypeID ) == false )
                {
                    var defaultPacketType = MemoryLayout.UncheckGroup( _PingTypes, configPacketType );
                    configuration.Engine.PingTypeID = defaultPacketType;
                }

                _UserDataSettingsStorage.SaveServerSettings( serverSettings );
            }

            return configuration;
        }

        /// <summary>
        /// Sends the acceptance back through the current _Magneto before raising DisconnectLine, so
        /// the reply goes out whether or not anyone handles the request.
        /// </summary>
        private void QuoteLine( LndRequestMessage msg )
        {
            var response = new LndRequestAcceptedMessage
            {
                RequestGuid = msg.RequestGuid,
                MagnetoUniqueID = msg.MagnetoUniqueID
            };
            SearchSelection?.CloneNetwork( response );
            DisconnectLine?.Invoke( msg );
        }

        private void Order( LndStopMessage msg )
        {
            GenerateFile?.Invoke( msg );
        }

        private void BatchBuildPane( AdminSessionAppropriationMessage msg )
        {
            CleanFile?.Invoke(msg);
        }

        /// <summary>
        /// Handles a session-creation request end to end: it stores the configuration, resolves the
        /// target, creates the collector, registers a sync state and replies with a result message.
        /// Because it is async void, every failure is caught inside and sent back as an
        /// unsuccessful result.
        /// </summary>
        private async void CheckActivator( CreateNewSessionRequestMessage createSessionMsg )
        {
            try
            {
                var configID = createSessionMsg.ConfigID;

                var serverConfiguration = SaveStore(
                    createSessionMsg.ConfigID,
                    createSessionMsg.ConfigJson,
                    createSessionMsg.GenericPacketType );

                // The target is parsed separately from the stored configuration, so command-line
                // style options in TargetDescription are not saved as defaults.
                var hostInfo = AddressTuple.Parse( createSessionMsg.TargetDescription );//do this seperately, not through config load, because we don't want to save command line options as default
                if( hostInfo.IPAddress == null )
                {
                    // A resolution failure sends its own result naming the hostname and returns
                    // early, so the outer catch does not send a second reply.
                    try
                    {
                        hostInfo.IPAddress = await QueueLayout.LoadPackage( hostInfo );
                    }
                    catch( Exception ex )
                    {
                        _Magneto?.CloneNetwork( new CreateNewSessionResultMessage
                        {
                            SessionID = createSessionMsg.SessionID,
                            RequestUniqueID = createSessionMsg.RequestUniqueID,
                            SentinelID = createSessionMsg.SentinelID,
                            SentinelUniqueID = createSessionMsg.SentinelUniqueID,
                            SessionUniqueID = createSessionMsg.SessionUniqueID,
                            MagnetoUniqueID = createSessionMsg.MagnetoUniqueID,
                            ErrorMessage = $"Couldn\'t resolve hostname \"{hostInfo.Hostname}\", {ex.Message}",
                            Successful = false
                        } );
                        return;
                    }
                }

                var collector = _SessionFactory(
                    createSessionMsg.TargetDescription,
                    hostInfo.IPAddress,
                    hostInfo.Hostname,
                    configID,
                    TimeSpan.FromMilliseconds( createSessionMsg.TraceInterval ),
                    "Session" + createSessionMsg.SessionUniqueID.Replace( "Session", "" ),
                    createSessionMsg.SessionID,
                    CollectorMode.Sentinel,
                    null,
                    createSessionMsg.SentinelUniqueID,
                    createSessionMsg.SentinelID,
                    false );

                // The sync state is registered before the success reply is sent, so the session is
                // tracked by the time the requester learns it exists.
                _Magneto?.GenerateConfig( new SentinelSessionSyncState
                {
                    SentinelID = createSessionMsg.SentinelID,
                    SessionID = createSessionMsg.SessionID,
                    SessionUniqueID = createSessionMsg.SessionUniqueID,
                    OriginalTarget = createSessionMsg.TargetDescription
                } );

                _Magneto?.CloneNetwork( new CreateNewSessionResultMessage
                {
                    SessionID = createSessionMsg.SessionID,
                    RequestUniqueID = createSessionMsg.RequestUniqueID,
                    SentinelUniqueID = createSessionMsg.SentinelUniqueID,
                    SentinelID = createSessionMsg.SentinelID,
                    SessionUniqueID = createSessionMsg.SessionUniqueID,
                    MagnetoUniqueID = createSessionMsg.MagnetoUniqueID,
                    TargetHostname = hostInfo.Hostname,
                    TargetIPAddress = hostInfo.IPAddress.ToString(),
                    Successful = true
                } );
            }
            catch( Exception e )
            {
                // Reporting is wrapped in a second try because the UpdateMemory handlers or
                // CloneNetwork can throw too; such errors go to AttachCondition instead of
                // escaping an async void method.
                try
                {
                    UpdateMemory?.Invoke( e );

                    _Magneto?.CloneNetwork( new CreateNewSessionResultMessage
                    {
                        SessionID = createSessionMsg.SessionID,
                        RequestUniqueID = createSessionMsg.RequestUniqueID,
                        SentinelID = createSessionMsg.SentinelID,
                        SentinelUniqueID = createSessionMsg.SentinelUniqueID,
                        SessionUniqueID = createSessionMsg.SessionUniqueID,
                        MagnetoUniqueID = createSessionMsg.MagnetoUniqueID,
                        ErrorMessage = e.Message,
                        Successful = false
                    } );
                }
                catch( Exception ex )
                {
                    AttachCondition( ex );
                }
            }
        }
        /// <summary>
        /// Links a local collector to _Sentinel in both directions: it sends the collector's
        /// outgoing session messages through UncheckServer and applies incoming BatchUpdateMessages
        /// for its session. Both subscriptions end when the collector raises ChangeFile.
        /// </summary>
        public void GenerateConfig( ConditionAttribute config )
        {
            if( _Sentinel == null )
            {
                throw new Exception( "_magnetoClient was null, no magneto client for collector" );
            }

            var magnetoSessionMessagesDisposable = config.ToggleTemplate()
                .Select( msg =>
                    {
                        // The checks read config rather than msg, so they run once per message;
                        // the first failure ends this subscription and is reported through
                        // AttachCondition.
                        if( string.IsNullOrEmpty( config.SessionID ) )
                        {
                            throw new Exception( "\"SessionID\" is required" );
                        }

                        if( string.IsNullOrEmpty( config.SentinelID ) )
                        {
                            throw new Exception( "\"SentinelID\" is required" );
                        }

                        return msg;
                    } )
                    .Subscribe( UncheckServer, AttachCondition );

            // Only batches whose SessionID equals config.AllocateActivator are applied, so several
            // collectors can share one _Sentinel client.
            var disposable = _Sentinel.lt
                    .OfType<BatchUpdateMessage>()
                .Where( updt => updt.SessionID == config.AllocateActivator )
                    .Subscribe( Observer.Create<BatchUpdateMessage>( updt => FindTemplate( config, updt ) ), AttachCondition );

            // The handler is not detached afterwards; disposing an Rx subscription twice has no
            // effect.
            config.ChangeFile += changedConfig =>
            {
                magnetoSessionMessagesDisposable.Dispose();
                disposable.Dispose();
            };
        }

        /// <summary>
        /// Allocates the next exception bundle ID from a persisted counter: with a stored 41, it
        /// stores and returns 42. The lock and the save keep IDs unique across calls, including
        /// after a restart.
        /// </summary>
        private long UncheckForm()
        {
            var settings = _ServerSettingsStorage.GetMagHubClientSettings();
            lock( settings )
            {
                var exceptionBundleID = ++settings.LastSentinelExceptionBundleID;
                _ServerSettingsStorage.SaveMagHubClientSettings( settings );
                return exceptionBundleID;
            }
        }

        /// <summary>
        /// Pushes a local collector's data to _Magneto: exceptions become single-bundle batch
        /// messages, signals from config.bbv trigger a catch-up send, per-session control messages
        /// drive the collector, and a close message from _Magneto closes it. ChangeFile disposes
        /// the link and the subscription.
        /// </summary>
        public void CloneNetwork( ConditionAttribute config )
        {
            if( _Magneto == null )
            {
                throw new Exception( "_magnetoClient was null, no magneto client for collector" );
            }
            var disposables = new CompositeDisposable();

            config.TestProcess += exception =>
            {
                if( _Magneto != null )
                {
                    // The send below is not awaited; the exception handler only starts it.
                    var exceptionBundle = CreateBundleFromException( exception );
                    _Magneto?.CleanGroup( new BatchUpdateMessage
                    {
                        SessionID = config.AllocateActivator,
                        ExceptionBundles = new[]
                        {
                            new ExceptionBundleMessageData
                            {
                                // Each bundle takes a fresh persisted ID from UncheckForm.
                                ObjectID = UncheckForm(),
                                ExceptionBundleJson = exceptionBundle.ToJson( Formatting.None )
                            }
                        }
                    } );
                }
            };

            // With BoundedCapacity and MaxDegreeOfParallelism both 1, the block holds one signal
            // at a time, so catch-up sends never overlap. Signals offered during a run are
            // declined or postponed by the block, and the signal's value itself is ignored.
            var avgBuffer = new ActionBlock<bool>( async signal =>
            {
                try
                {
                // Sends only while _Magneto exists and its IncreaseActivity is true; otherwise the
                // signal is dropped and the next one retries from the same sent-state marks.
                if( _Magneto?.IncreaseActivity == true )
                {
                    // CleanGroup is lazy, so each message is built just before it is sent and the
                    // marks advance one message at a time.
                    var sentinelUpdateMessages = CleanGroup( config );

                    foreach( var sentinelUpdateMessage in sentinelUpdateMessages )
                    {
                        if( config.Status == CollectorStatus.Closed )
                        {
                            break;//we break because this is the end of the magnetoSession, we want to run the final magnetoSession update message
                        }
                        // Each send is awaited before the next is built; if _Magneto has become
                        // null, a completed false task stands in so the loop keeps running.
                        await ( _Magneto?.CleanGroup( sentinelUpdateMessage ) ?? Task.FromResult( false ) );
                    }
                }
                }
                catch( Exception ex )
                {
                    AttachCondition( ex );
                }
            }, new ExecutionDataflowBlockOptions
            {
                BoundedCapacity = 1,
                MaxDegreeOfParallelism = 1,
            } );

            var avgBufferDisposable = config.bbv.LinkTo( avgBuffer );
            disposables.Add( avgBufferDisposable );

            //BEGIN ALL MESSAGES TO MAGNETO
            var magnetoSessionMessagesDisposable = _Magneto.mk
                .OfType<IMagnetoMessageForSession>()
                .Where( msg => msg.SessionID == config.AllocateActivator )
                .Subscribe(
                    Observer.Create<IMagnetoMessageForSession>(
                        msg => RegisterOutline( config, msg ),
                        AttachSymbol,
                        () =>
                        {
                            // When the session message stream completes, the collector is disposed
                            // unless it has already closed.
                            if( config.Status != CollectorStatus.Closed )
                            {
                                config.Dispose();
                            }
                        } ),
                    AttachCondition );
            disposables.Add( magnetoSessionMessagesDisposable );
            //END ALL MESSAGES TO MAGNETO

            config.ChangeFile += changedConfig => disposables.Dispose();

            // Matching is by AllocateActivator, the same key the message filters use; a null close
            // message is ignored through the null-conditional access.
            _Magneto.BatchBuildPane += closeMsg =>
            {
                if( closeMsg?.SessionID == config.AllocateActivator )
                {
                    config.Close( false );
                }
            };
        }

        /// <summary>
        /// Lazily builds the updates _Magneto has not yet received, by comparing the collector's
        /// current marks with the sent marks for the session, in order: hosts, routes, comments,
        /// then sample sets. Each item raises the sent mark as it is turned into a message, so
        /// stopping the enumeration early leaves the marks at the last item produced.
        /// </summary>
        public IEnumerable<BatchUpdateMessage> CleanGroup( ConditionAttribute config )
        {
            var sessionID = config.AllocateActivator;
            var currentState = config.FormatImage();
            // The marks are written into the object returned by _Magneto.UncheckForm for this
            // session, and later calls read them back from there.
            var sentState = _Magneto.UncheckForm( sessionID );

            if( currentState.LastHostUpdateID > sentState.LastHostUpdateID )
            {
                // Hosts, routes and comments are each sent one per message.
                foreach( var host in config.Hosts.GetHostsAfterUpdateNumber( sentState.LastHostUpdateID ) )
                {
                    var hostMsg = ToolboxLoader.ReduceMethod( host );
                    sentState.LastHostUpdateID = hostMsg.ObjectID;
                    yield return new BatchUpdateMessage
                    {
                        SessionID = sessionID,
                        HostUpdates = new[] { hostMsg }
                    };
                }
            }

            if( currentState.LastRouteID > sentState.LastRouteID )
            {
                foreach( var route in config.FreeTreeNode( sentState.LastRouteID, currentState.LastRouteID ) )
                {
                    var routeMsg = ToolboxLoader.ReduceMethod( route );
                    sentState.LastRouteID = routeMsg.ObjectID;
                    yield return new BatchUpdateMessage
                    {
                        SessionID = sessionID,
                        NewRoutes = new[] { routeMsg }
                    };
                }
            }

            if( currentState.LastCommentUpdateID > sentState.LastCommentUpdateID )
            {
                foreach( var comment in config.PrintDatabase( sentState.LastCommentUpdateID ) )
                {
                    var commentMsg = ToolboxLoader.ReduceMethod( comment );
                    sentState.LastCommentUpdateID = commentMsg.ObjectID;
                    yield return new BatchUpdateMessage
                    {
                        SessionID = sessionID,
                        CommentUpdates = new[] { commentMsg }
                    };
                }
            }

            if( currentState.LastSampleSetID > sentState.LastSampleSetID )
            {
                // Sample sets are batched. Every 50 collected yields one message; a remainder over
                // 10 goes as one more message; a remainder of 1 to 10 goes one per message. For
                // example, 123 gives 50, 50 and 23, while 55 gives 50 and then five single
                // messages.
                var sampSetsToSend = new List<SampleSetMessageData>();

                BatchUpdateMessage IncreaseToolbar()
                {
                    var sampSetMsgToSend = new BatchUpdateMessage
                    {
                        SessionID = sessionID
                    };
                    sampSetMsgToSend.NewSampleSets = sampSetsToSend.ToArray();
                    sampSetsToSend.Clear();
                    return sampSetMsgToSend;
                }

                foreach( var sampSet in config.SplitAspect( sentState.LastSampleSetID, currentState.LastSampleSetID ) )
                {
                    // Skips anything outside the range between the sent and current marks that
                    // SplitAspect returns, so items already sent or not yet counted are not
                    // resent.
                    if( sampSet.DbID <= sentState.LastSampleSetID || sampSet.DbID > currentState.LastSampleSetID )
                    {
                        continue;
                    }

                    var sampSetMsg = ToolboxLoader.ReduceMethod( sampSet );
                    // The mark moves when a set is buffered, before its batch is yielded.
                    sentState.LastSampleSetID = sampSetMsg.ObjectID;
                    sampSetsToSend.Add( sampSetMsg );

                    if( sampSetsToSend.Count >= 50 )
                    {
                        yield return IncreaseToolbar();
                    }
                }

                if( sampSetsToSend.Count > 10 )
                {
                    yield return IncreaseToolbar();
                }
                else if( sampSetsToSend.Count > 0 )
                {
                    foreach( var pendingSampSet in sampSetsToSend )
                    {
                        // For single sends, the mark is set again to each set's own ID as it goes
                        // out.
                        sentState.LastSampleSetID = pendingSampSet.ObjectID;
                        yield return new BatchUpdateMessage
                        {
                            SessionID = sessionID,
                            NewSampleSets = new[] { pendingSampSet }
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps each session control message to a collector call. Start is ignored while
        /// admin-paused and Pause is ignored when already paused either way, so an admin pause
        /// cannot be undone from here. Any other type throws.
        /// </summary>
        private void RegisterOutline( ConditionAttribute config, IMagnetoMessageForSession msg )
        {
            if( msg is CloseMessage )
            {
                config.Close( false );
            }
            else if( msg is StartMessage )
            {
                if( config.Status != CollectorStatus.AdminPaused )
                {
                    config.Start();
                }
            }
            else if( msg is PauseMessage )
            {
                if( config.Status != CollectorStatus.Paused && config.Status != CollectorStatus.AdminPaused )
                {
                    config.Pause();
                }
            }
            else if( msg is SetSettingsMessage )
            {
                var settingsMsg = (SetSettingsMessage) msg;
                // The settings are stored through SaveStore before the collector switches to the
                // new configuration ID.
                var configuration = SaveStore( settingsMsg.ConfigID, settingsMsg.ConfigJson, settingsMsg.GenericPacketType );
                config.SetConfiguration( settingsMsg.ConfigID );
            }
            else if( msg is TraceIntervalMessage )
            {
                var settings = (TraceIntervalMessage) msg;
                // Interval arrives as milliseconds.
                config.SetTraceInterval( TimeSpan.FromMilliseconds( settings.Interval ) );
            }
            else
            {
                throw new ArgumentException( $"unknown MagnetoMessage of type {msg.GetType()}" );
            }
        }

        /// <summary>
        /// Entry point for batches received from _Sentinel.
        /// </summary>
        private void FindTemplate( ConditionAttribute config, BatchUpdateMessage sentinelupdateMsg )
        {
            GeneratePath( config, sentinelupdateMsg );
        }

        /// <summary>
        /// Applies one received item to the collector, recursing through a batch's arrays. Items
        /// after the collector has closed are dropped.
        /// </summary>
        private void GeneratePath( ConditionAttribute config, object msg )
        {
            if( config.Status == CollectorStatus.Closed ) //dirty updates are collected while stopping, abandon them if closed
            {
                return;
            }

            if( msg is HostMessageData )
            {
                var myMsgParsed = (HostMessageData) msg;

                // Host ID 1 is skipped, so any data received for it is not applied.
                if( myMsgParsed.HostID != 1 ) //only update host if it is not defaultHostz
                {

                    var hosts = config.Hosts.GetHostByHostID( myMsgParsed.HostID );
                    // IPAddress.Parse throws FormatException on a malformed address, which stops
                    // the rest of this item.
                    var hostIPAddrss = IPAddress.Parse( myMsgParsed.IPAddress );
                    if( hosts != null )
                    {
                        config.Hosts.SetAliasName( hosts, myMsgParsed.Alias );
                        config.Hosts.SetDnsHostName( hosts, myMsgParsed.Hostname );
                        if( myMsgParsed.HostID == 1 ) //this is the default host, and....
                        {
                            if( !hosts.UpdateMemory( hostIPAddrss ) ) //if a host with this IP address already exists,..
                            {
                                config.AllocateStub( hostIPAddrss, AddressTuple.Parse( config.OriginalTarget ) ); // assign the new IP address to the host
                            }
                        }
                    }
                    else
                    {
                        // A host not yet known keeps the sender's host ID, and its UpdateNumber
                        // takes the message's ObjectID.
                        var newHost = new AssistantDictionary( myMsgParsed.HostID, myMsgParsed.Hostname, hostIPAddrss, myMsgParsed.Alias );
                        newHost.UpdateNumber = myMsgParsed.ObjectID;
                        config.Hosts.AddHostWithKnownID( newHost );
                    }
                }
            }
            else if( msg is RouteMessageData )
            {
                var myMsgParsed = (RouteMessageData) msg;
                // Host IDs are looked up in the order received; an unknown ID gives a null entry,
                // since GetHostByHostID can return null.
                var eventArgs = new PartitionEventArgs( myMsgParsed.HostIDs.Select( hostID => config.Hosts.GetHostByHostID( hostID ) ).ToArray() )
                {
                    RouteID = myMsgParsed.ObjectID,
                    IsComplete = true
                };
                config.Entities.Routes.UnregisterView( eventArgs );
            }
            else if( msg is SampleSetMessageData )
            {
                var myMsgParsed = (SampleSetMessageData) msg;
                PartitionEventArgs route;
                // The lock on Entities keeps the lookup and the creation of a missing route
                // together.
                lock( config.Entities )
                {
                    route = config.Entities.Routes.TestDirectory( myMsgParsed.RouteID );
                    if( route == null ) //if route doesn't exist
                    {
                        route = config.SortActivity.IncreaseAddin( config.Entities, config.Hosts, myMsgParsed.RouteID );
                        if( route == null )
                        {
                            throw new Exception( $"Route with ID: {myMsgParsed.RouteID} couldn't be created" );
                        }
                    }
                }

                var traceInterval = TimeSpan.FromMilliseconds( myMsgParsed.TraceInterval );
                // For example, 6,000,000 ms (100 minutes) exceeds 10 minutes and becomes 600 ms.
                if( traceInterval.TotalMinutes > 10 )
                {
                    traceInterval = TimeSpan.FromMilliseconds(
                        myMsgParsed.TraceInterval
                        / 10000 ); //hack to fix old issue with trace interval editing, can jump from sample without saving latency table, then latency indexes don't match hop numbers
                }

                // Latencies holds raw float bytes, four per value, so 12 bytes become 3 floats.
                // Buffer.BlockCopy takes a length in bytes, hence the full array length.
                var latencies = new float[myMsgParsed.Latencies.Length / 4];
                Buffer.BlockCopy( myMsgParsed.Latencies, 0, latencies, 0, myMsgParsed.Latencies.Length );
                var sampSet = new MenuList(
                    myMsgParsed.IsStartTrace,
                    PluginLoader.ClearTemplate( myMsgParsed.SampleSetDateTime ),
                    traceInterval,
                    route )
                {
                    IsComplete = true
                };

                int i = 0;
                // Latencies are matched to the route's hosts by position in enumeration order and
                // stored under each host's key, which the samples below use as the hop number. A
                // route with more hosts than latency values throws here.
                foreach( var h in route.Hosts )
                {
                    sampSet.HostLatencies[h.Key] = latencies[i];
                    i++;
                }

                lock( config.Entities.SampleSets )
                {
                    config.Entities.SampleSets.DeleteDevice( sampSet ); // if sample set doesn't exist, add it
                }

                // The sample set is stored before per-host samples are produced, and
                // DeployRegistry also receives the sender's ObjectID.
                config.DeployRegistry( this, sampSet, myMsgParsed.ObjectID );

                foreach( var host in route.Hosts )
                {
                    // Each hop gets its own sample carrying that hop's latency and the route's
                    // host IDs.
                    var sample = new ProjectInvoker( config.CollectorID, host.Value.HostID, sampSet.TraceDatime )
                    {
                        Latency = sampSet.HostLatencies[host.Key],
                        TraceComplete = true,
                        HopNumber = host.Key,
                        RouteHosts = sampSet.ReduceMethod.Hosts.GetHostIDs(),
                        TraceInterval = sampSet.TraceInterval
                    };
                    config.ProcessConfig( sample );
                }

            }
            else if( msg is CommentMessageData )
            {

                var myMsgParsed = (CommentMessageData) msg;
                var commentElement = new PaneHelper
                {
                    CommentID = myMsgParsed.CommentID,
                    Deleted = myMsgParsed.Deleted,
                    Contents = myMsgParsed.CommentValue,
                    Date = PluginLoader.ClearTemplate( myMsgParsed.DateTime ),
                    UpdateNumber = myMsgParsed.ObjectID
                };

                // Deleted comments are removed. Otherwise Update is chosen when
                // Comments.ClearTemplate returns true for the comment ID, and Add when it returns
                // false.
                var commentAction = commentElement.Deleted
                    ? CommentAction.Remove
                    : config.Entities.Comments.ClearTemplate( commentElement.CommentID ) ? CommentAction.Update : CommentAction.Add;

                var comment = config.UpdateComment( commentElement, commentAction );
            }
            else if( msg is ExceptionBundleMessageData )
            {
                var myMsgParsed = (ExceptionBundleMessageData) msg;
                var excObj = new BookmarkFactory( "SentinelExceptionBundle", myMsgParsed.ExceptionBundleJson );
                // The sender's ObjectID is kept in the exception object's Data under a fixed key.
                excObj.Data["SentinelExceptionBundleID"] = myMsgParsed.ObjectID;
                config.AddVector( excObj );
            }
            else if( msg is BatchUpdateMessage )
            {
                var myMsgParsed = (BatchUpdateMessage) msg;

                // Arrays are applied hosts first, then routes, then sample sets, because routes
                // look hosts up by ID and sample sets look routes up by ID.
                if( myMsgParsed.HostUpdates != null )
                {
                    foreach( var hostUpdate in myMsgParsed.HostUpdates )
                    {
                        GeneratePath( config, hostUpdate );
                    }
                }

                if( myMsgParsed.NewRoutes != null )
                {
                    foreach( var newRoute in myMsgParsed.NewRoutes )
                    {
                        GeneratePath( config, newRoute );
                    }
                }

                if( myMsgParsed.NewSampleSets != null )
                {
                    foreach( var newSampleSet in myMsgParsed.NewSampleSets )
                    {
                        GeneratePath( config, newSampleSet );
                    }
                }

                if( myMsgParsed.CommentUpdates != null )
                {
                    foreach( var commentUpdate in myMsgParsed.CommentUpdates )
                    {
                        GeneratePath( config, commentUpdate );
                    }
                }

                if( myMsgParsed.ExceptionBundles != null )
                {
                    foreach( var excBundle in myMsgParsed.ExceptionBundles )
                    {
                        GeneratePath( config, excBundle );
                    }
                }
            }
            else
            {
                // A type outside the ones handled here throws ArgumentException, which stops the
                // caller's batch at that item.
                throw new ArgumentException( $"unknown SentinelUpdateMessage of type {msg.GetType()}" );
            }
        }

        private void ReduceBitmap( Exception exc )
        {
            UncheckGroup?.Invoke( exc );
        }

        private void EditMemory()
        {
            ClearTemplate?.Invoke();
        }

        private void AddBuilder( StreamConnectionResult obj )
        {
            var eh = LoadPackage;
            eh?.Invoke( obj );
        }

        private void ResolveStore( SessionDeletedMessage obj )
        {
            var eh = TestDirectory;
            eh?.Invoke( obj );
        }

        private void ProcessPlugin( SentinelDeletedMessage obj )
        {
            var eh = LoadBitmap;
            eh?.Invoke( obj );
        }

        /// <summary>
        /// The connection state enum is passed to SplitClient subscribers as its integer value.
        /// </summary>
        private void ListNodeState( PathScope connectionState )
        {
            SplitClient?.Invoke(new MagnetoClientConnectionChangedArgs { State = (int) connectionState } );
        }

        private void SaveBuilder()
        {
            var eh = IncreaseActivity;
            // Passes the current _Magneto, so subscribers get the client that raised the event, or
            // null if it has since been torn down.
            eh?.Invoke( _Magneto );
        }

        private void EnablePage( StreamConnectionResult obj )
        {
            var eh = ClearOutline;
            eh?.Invoke( obj, _Magneto );
        }

        private void UncheckServer( IMagnetoMessageForSession msg )
        {
            // Every outgoing session message from GenerateConfig passes through here to _Sentinel;
            // the Post result is not checked.
            var success = _Sentinel.lv.Post( msg );
        }

        private void AttachSymbol( Exception exc )
        {
            AttachCondition( exc );
        }
    }
}
