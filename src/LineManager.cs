/*
 * Keeps two clients in step with the stored cloud settings: a ViewDictionary in magnetoClient and
 * a ToolboxLayout in sentinelClient. It turns their incoming message sequences into this class's
 * events. CheckAspect tears down, rebuilds or leaves each client according to its enabled flag and
 * its parsed configuration location, and wires every handler before a client is started. For a
 * running session (an ActionConverter), BatchBuildComponent sends hosts, routes, comments and
 * sample sets out through the ToolboxLayout in the order EnableNode yields them, and applies
 * incoming pause, resume, hold and settings messages. DetachCondition posts session messages to
 * the ViewDictionary and feeds returned BatchUpdateMessage data back into the session through
 * ProcessStub. PrintReference is the shared path that merges configuration JSON into the persisted
 * server settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Seldevel.Model;
using Seldevel.Controller;
using Seldevel.Settings;
using Seldevel.PacketGenerator;
using Seldevel.ExceptionManagement;
using MagHubShared;
using MagHubShared.Messaging.Messages;
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using MagHubShared.SessionSyncState;

namespace IxdaRex {
    /// <summary>
    /// Only UpdateMagnetoClient and UpdateSentinelClient assign the two client fields. ShowPane and
    /// SaveConfig return whatever instance is current, which is null while the matching setting is
    /// off or its configuration URL cannot be parsed.
    /// </summary>
    public class LineManager
    {
        private ToolboxLayout sentinelClient;
        private ViewDictionary magnetoClient;
        /// <summary>
        /// settingStorage supplies the cloud server flags and URLs and the MagHub client settings:
        /// the per-location last message IDs and the exception bundle counter. serverSettingStorage
        /// holds the Configurations list that PrintReference edits.
        /// </summary>
        private readonly SettingStorage settingStorage;
        private readonly SettingStorage serverSettingStorage;
        /// <summary>
        /// Invoked by HandleCreateNewSessionRequest to start a session asked for through the
        /// ToolboxLayout.
        /// </summary>
        private readonly ResourceSettings startNewSession;
        private readonly ToolboxManager resourceManager;
        /// <summary>
        /// PrintReference checks a configuration's Engine.PingTypeID against the IDs in this list.
        /// </summary>
        private readonly List<PacketGenInfo> packetGenerators;
        private readonly DialogScope errorThrottle;

        public LineManager(List<PacketGenInfo> packetGenerators, SettingStorage settingStorage, SettingStorage serverSettingStorage, ResourceSettings startNewSession, ToolboxManager resourceManager)
        {
            this.packetGenerators = packetGenerators;
            this.serverSettingStorage = serverSettingStorage;
            this.settingStorage = settingStorage;
            this.startNewSession = startNewSession;
            this.resourceManager = resourceManager;
            // Built with a 300 ms span and HandleThrottledError as its callback.
            errorThrottle = new DialogScope(TimeSpan.FromMilliseconds(300), HandleThrottledError);
            // Builds both clients from the stored settings without starting them. A later
            // CheckAspect(true) starts only clients that call itself creates; a client built here
            // whose settings are unchanged is kept and is not started by it.
            CheckAspect(false);
        }

        /// <summary>
        /// Raised after UpdateMagnetoClient has removed, replaced or created the ViewDictionary,
        /// even when that call then fails with an exception. Every event here is copied to a local
        /// before the null check, so an unsubscribe between the check and the call cannot cause a
        /// call through null.
        /// </summary>
        public event MethodSite ClearTextFile;
        /// <summary>
        /// Raised by both HandleError and HandleThrottledError, so every handler failure in this
        /// class ends up here.
        /// </summary>
        public event Action<Exception> CopyPciture;
        /// <summary>
        /// Raised only when a create-session request fails outside hostname resolution; the failure
        /// result message is still sent to the ToolboxLayout afterwards.
        /// </summary>
        public event Action<Exception> PrintBitmap;
        public event Action<StreamConnectionResult> IncreaseTextFile;
        public event Action<StreamConnectionResult, ToolboxLayout> ClearBookmark;
        public event Action BatchBuildPage;
        public event Action<ToolboxLayout> OpenSelection;
        public event Action<SentinelDeletedMessage> SavePlugin;
        public event Action<SentinelSessionSyncState[]> EditReference;
        public event Action<SessionDeletedMessage> ViewResource;
        public event Action<SentinelDeletedMessage> CheckTextFile;
        public event StoreResolver RebuildMenuItem;

        /// <summary>
        /// Must be set before any session passed to BatchBuildComponent raises EnableBuilder while
        /// sentinelClient exists, because it is invoked without a null check.
        /// </summary>
        public Func<Exception, ExceptionBundle> CreateBundleFromException { get; set; }

        public event StubEventArgs AddNode;
        public event ResourceResolver AddCondition;
        public event Action<LndRequestMessage> BuildQueue;
        public event Action<LndStopMessage> RemoveDisk;
        public event Action<AdminSessionAppropriationMessage> QuoteBuilder;
        public event Action<LndDataMessage> ExitSolution;

        /// <summary>
        /// Must be set before OrderQueue gets a successful response; it is invoked without a null
        /// check, so leaving it unset makes OrderQueue throw NullReferenceException.
        /// </summary>
        public Action<string, bool> UseMagHubConfigUrlRequest { get; set; }

        public ToolboxLayout ShowPane
        {
            get { return sentinelClient; }
        }

        public ViewDictionary SaveConfig
        {
            get { return magnetoClient; }
        }

        /// <summary>
        /// Never returns false: a non-success HTTP status, a failed JSON result or a missing
        /// UseMagHubConfigUrlRequest all surface as exceptions to the awaiting caller. On success
        /// the returned Magneto configuration URL is handed on with true as the flag.
        /// </summary>
        public async Task<bool> OrderQueue(string server, string mode, string licenseKey)
        {
            using (var httpClient = new HttpClient())
            {
                // The licence server's address is a setting of the overrides file.
                var url = new UriBuilder(FileService.ReduceMethod.Value<string>("LicenseKeyDataUrl"));
                // Setting Path replaces whatever path the configured base URL carried; only its
                // scheme, host and port survive.
                url.Path = "GetMagHubLicenseKeyData";
                // The server, mode and licence key travel with the builder into
                // DeviceDictionary.ClearTextFile before the URL is turned into text.
                DeviceDictionary.ClearTextFile(url, new Dictionary<string, string>() { { "server", server }, { "mode", mode }, { "licenseKey", licenseKey } });

                var urlString = url.ToString();
                // HttpClient.GetStringAsync throws HttpRequestException on a non-success status,
                // so the Success check below only sees bodies the server returned with a success
                // code.
                var responseText = await httpClient.GetStringAsync(urlString);
                var response = JsonConvert.DeserializeObject<LicenseKeyEntitlementResponse>(responseText);

                if (response.Success == false)
                    throw new Exception("Failed to retrieve license key parameters: " + response.ErrorMessage);

                UseMagHubConfigUrlRequest(response.MagnetoConfigUrl, true);

                return true;
            }
        }

        /// <summary>
        /// Reports every outcome as text instead of throwing. The result is "Success." on success,
        /// a validation message for a bad URL or a wrong mode, the service's own error message, a
        /// fixed parse-failure text, or the message of any exception caught by the outer catch.
        /// </summary>
        public async Task<string> FindPackage(string magnetoConfigProtocolUrl, string originalTarget, DeviceSite magnetoMode)
        {
            try
            {
                ProjectHelper magnetoLocation;

                // A URL that ProjectHelper.OpenSelection cannot parse stops here before any
                // network call.
                if (!ProjectHelper.OpenSelection(magnetoConfigProtocolUrl, out magnetoLocation))
                    return ("Magneto config protocol URL is invalid.");

                // The parsed location must carry the same DeviceSite as the caller asked for; for
                // example, a ConfigOnly request with a URL of another mode is rejected with that
                // mode named in the text.
                if (magnetoLocation.Mode != magnetoMode)
                    return (string.Format("Incorrect protocol specified - must be {0}.", magnetoMode));

                using (var httpClient = new HttpClient())
                {
                    Uri uri;

                    // ConfigOnly builds its request URI with ActivatorResolver.ClearTextFile, and
                    // every other mode uses ActivatorResolver.CopyPciture. Both receive the same
                    // location fields, the original target and the same fixed name.
                    if (magnetoMode == DeviceSite.ConfigOnly)
                        uri = ActivatorResolver.ClearTextFile(magnetoLocation.MagHubServer, magnetoLocation.UniqueID, magnetoLocation.SecurityKey, originalTarget, "IxdaRex.Config");
                    else
                        uri = ActivatorResolver.CopyPciture(magnetoLocation.MagHubServer, magnetoLocation.UniqueID, magnetoLocation.SecurityKey, originalTarget, "IxdaRex.Config");

                    var response = await httpClient.GetAsync(uri);
                    // A non-2xx status throws HttpRequestException here, and the outer catch turns
                    // it into the returned message.
                    response.EnsureSuccessStatusCode();
                    var responseString = await response.Content.ReadAsStringAsync();

                    // Only JSON deserialisation or a null result fail inside this try. Those cases
                    // get the fixed failure text, while HTTP failures above still reach the outer
                    // catch.
                    try
                    {
                        var configurationResult = JsonConvert.DeserializeObject<ActionEventArgs>(responseString);

                        if (configurationResult.Success)
                            return ("Success.");

                        return ("Unable to retrieve MagHub client configuration from web service: " + configurationResult.ErrorMessage);
                    }
                    catch
                    {
                        return ("Failed to retrieve MagHub client configuration from web service; received: ");
                    }
                }
            }
            catch (Exception ex)
            {
                return (ex.Message);
            }
        }

        /// <summary>
        /// The Magneto client is updated before the Sentinel client. Each update catches its own
        /// exceptions, so a configuration error in the first does not keep the second from being
        /// rebuilt.
        /// </summary>
        public void CheckAspect(bool start)
        {
            UpdateMagnetoClient(start);
            UpdateSentinelClient(start);
        }

        /// <summary>
        /// Used as the error callback for every subscription and client error event in this class.
        /// </summary>
        private void HandleError(Exception ex)
        {
            var handler = CopyPciture;
            if (handler == null)
                return;

            handler(ex);
        }

        /// <summary>
        /// Applies four rules in order. A client that is enabled but has no parsable URL is torn
        /// down and an exception is reported. A disabled client is torn down. An enabled client
        /// whose location differs from the parsed one is torn down. An enabled setting with no
        /// client then builds a new one. For example, if the URL changes while the flag stays on,
        /// the third rule disposes the old instance and the fourth builds its replacement in the
        /// same call.
        /// </summary>
        private void UpdateMagnetoClient(bool start)
        {
            bool magHubClientChanged = false;
            try
            {
                var magnetoSettings = settingStorage.GetServerSettings().CloudServerSettings;

                ProjectHelper magnetoLocation;
                // The bool result is ignored; a null magnetoLocation afterwards is what marks the
                // URL as unusable.
                ProjectHelper.OpenSelection(magnetoSettings.MagnetoConfigProtocolUrl, out magnetoLocation);

                if (magnetoLocation == null && magnetoSettings.IsMagnetoClient)
                {
                    if (magnetoClient != null)
                    {
                        magnetoClient.UpdatePartition();
                        magnetoClient = null;
                        magHubClientChanged = true;
                    }
                    // Thrown only after any existing client has been disposed, so the finally
                    // block still reports the change through ClearTextFile.
                    throw new Exception("Magneto client - but no configuration URL - please visit Configuration Dialog.");
                }

                if (magnetoSettings.IsMagnetoClient == false && magnetoClient != null)
                {
                    magnetoClient.UpdatePartition();
                    magnetoClient = null;
                    magHubClientChanged = true;
                }

                if (magnetoSettings.IsMagnetoClient && magnetoClient != null)
                {
                    // The location is compared with the != operator of ProjectHelper. Any
                    // inequality forces a full rebuild instead of an in-place update.
                    if (magnetoClient.le != magnetoLocation)
                    {
                        magnetoClient.UpdatePartition();
                        magnetoClient = null;
                        magHubClientChanged = true;
                    }
                }

                if (magnetoSettings.IsMagnetoClient && magnetoClient == null)
                {
                    string uniqueID = magnetoLocation.UniqueID;
                    var xmlSettings = settingStorage.GetMagHubClientSettings();
                    long lastMessageID;

                    // The settings object serves as the lock, so concurrent readers and writers of
                    // the last-message maps take turns. When the unique ID is absent, TryGetValue
                    // leaves lastMessageID at 0, and that 0 is stored and saved. A first-seen
                    // location therefore starts from message 0.
                    lock (xmlSettings)
                    {
                        if (!xmlSettings.MagnetoLastMessageIDs.TryGetValue(uniqueID, out lastMessageID))
                        {
                            xmlSettings.MagnetoLastMessageIDs.Add(uniqueID, 0);
                            MagHubClientSettings saved = settingStorage.SaveMagHubClientSettings(xmlSettings);
                        }
                    }

                    // The new client receives the last message ID read above, so a known location
                    // resumes after the saved ID rather than from 0.
                    magnetoClient = new ViewDictionary(magnetoLocation, BuilderCollection.ProductInfo.ClearTextFile, lastMessageID, resourceManager);
                    // Error, update and connection handlers are attached before the message
                    // subscriptions and before RebuildMenuItem, so nothing raised during start-up
                    // is missed by this class.
                    magnetoClient.lm += HandleError;
                    magnetoClient.IncreaseTextFile += HandleMagnetoUpdated;
                    magnetoClient.PrintBitmap += HandleMagnetoConnectionResult;

                    // Each message type is picked out of the same sequence with OfType and given
                    // its own handler, all with HandleError as the error callback. A message type
                    // that none of these lines names is not forwarded from here.
                    FormSet.ClearTextFile<ClientOnlineStatusChangeMessage>(magnetoClient.lt.OfType<ClientOnlineStatusChangeMessage>(), HandleMagnetoSentinelOnlineStatusChanged, HandleError);
                    FormSet.ClearTextFile<SessionDeletedMessage>(magnetoClient.lt.OfType<SessionDeletedMessage>(), HandleSessionDeletedMessage, HandleError);
                    FormSet.ClearTextFile<SentinelDeletedMessage>(magnetoClient.lt.OfType<SentinelDeletedMessage>(), HandleSentinelDeletedMessage, HandleError);
                    FormSet.ClearTextFile<NotificationAboutOfflineSentinelMessage>(magnetoClient.lt.OfType<NotificationAboutOfflineSentinelMessage>(), HandleNotificationAboutOfflineSentinelMessage, HandleError);
                    FormSet.ClearTextFile<LndDataMessage>(magnetoClient.lt.OfType<LndDataMessage>(), HandleLndDataMessage, HandleError);
                    FormSet.ClearTextFile<AdminSessionAppropriationMessage>(magnetoClient.lt.OfType<AdminSessionAppropriationMessage>(), HandleAdminSessionAppropriationMessage, HandleError);

                    magnetoClient.BatchBuildPage += HandleMagnetoConnectionStateChanged;

                    // Only a client created in this call is started; the constructor passes false,
                    // so clients built there wait for a later CheckAspect(true).
                    if (start)
                        magnetoClient.RebuildMenuItem();

                    magHubClientChanged = true;
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                // Runs on both the normal and the exception path, so listeners learn that the
                // Magneto client instance changed even when a configuration error was reported.
                if (magHubClientChanged)
                {
                    var handler = ClearTextFile;
                    if (handler != null)
                        handler();
                }
            }
        }

        private void HandleLndDataMessage(LndDataMessage message)
        {
            var handler = ExitSolution;
            if (handler == null)
                return;

            handler(message);
        }

        /// <summary>
        /// Copies the four message fields into a SentinelOfflineNotificationArgs before raising
        /// AddNode; no other data is added.
        /// </summary>
        private void HandleNotificationAboutOfflineSentinelMessage(NotificationAboutOfflineSentinelMessage notificationAboutOfflineSentinelMessage)
        {
            var handler = AddNode;
            if (handler == null)
                return;

            handler(new SentinelOfflineNotificationArgs()
            {
                IsConfigured = notificationAboutOfflineSentinelMessage.IsConfigured,
                SentinelID = notificationAboutOfflineSentinelMessage.SentinelID,
                SessionID = notificationAboutOfflineSentinelMessage.SessionID,
                Message = notificationAboutOfflineSentinelMessage.Message
            });
        }

        /// <summary>
        /// Maps ClientUniqueID to SentinelUniqueID and passes the online flag through unchanged.
        /// </summary>
        private void HandleMagnetoSentinelOnlineStatusChanged(ClientOnlineStatusChangeMessage message)
        {
            var handler = AddCondition;
            if (handler == null)
                return;

            handler(new MagnetoSentinelOnlineStatusChangedArgs()
            {
                SentinelUniqueID = message.ClientUniqueID,
                IsOnline = message.IsOnline
            });
        }

        /// <summary>
        /// Follows the same rules as UpdateMagnetoClient for the ToolboxLayout, but raises no
        /// change event of its own. The ToolboxLayout takes no resource manager, and only the
        /// Sentinel last-message map is read or seeded.
        /// </summary>
        private void UpdateSentinelClient(bool start)
        {
            try
            {
                var sentinelSettings = settingStorage.GetServerSettings().CloudServerSettings;

                ProjectHelper sentinelLocation;
                ProjectHelper.OpenSelection(sentinelSettings.SentinelConfigProtocolUrl, out sentinelLocation);

                // A disabled setting disposes the client even when its URL parses; the
                // null-conditional call also covers the case where no client exists.
                if (sentinelSettings.IsSentinelClient == false)
                {
                    sentinelClient?.UpdatePartition();
                    sentinelClient = null;
                }
                if (sentinelLocation == null && sentinelSettings.IsSentinelClient)
                {
                    if (sentinelClient != null)
                    {
                        sentinelClient.UpdatePartition();
                        sentinelClient = null;
                    }
                    throw new Exception("Sentinel client - but no configuration URL - please visit Configuration Dialog.");
                }
                if (sentinelSettings.IsSentinelClient && sentinelClient != null)
                {
                    // As for the Magneto client, any inequality of the location forces disposal
                    // here and a fresh instance in the block below.
                    if (sentinelClient.le != sentinelLocation)
                    {
                        sentinelClient.UpdatePartition();
                        sentinelClient = null;
                    }
                }
                if (sentinelSettings.IsSentinelClient && sentinelClient == null)
                {
                    string uniqueID = sentinelLocation != null ? sentinelLocation.UniqueID : null;
                    var xmlSettings = settingStorage.GetMagHubClientSettings();
                    long lastMessageID;

                    lock (xmlSettings)
                    {
                        if (!xmlSettings.SentinelLastMessageIDs.TryGetValue(uniqueID, out lastMessageID))
                        {
                            xmlSettings.SentinelLastMessageIDs.Add(uniqueID, 0);
                            MagHubClientSettings saved = settingStorage.SaveMagHubClientSettings(xmlSettings);
                        }
                    }

                    sentinelClient = new ToolboxLayout(
                        sentinelLocation,
                        BuilderCollection.ProductInfo.ClearTextFile,
                        lastMessageID);

                    // Session sync states reported by the client go out through EditReference.
                    // Updates and connection results go out through OpenSelection and
                    // ClearBookmark together with the current instance.
                    sentinelClient.ShowDisk += HandleError;
                    sentinelClient.TestPciture += HandleSentinelSessionStates;
                    sentinelClient.IncreaseTextFile += HandleSentinelUpdated;
                    sentinelClient.PrintBitmap += HandleSentinelConnectionResult;

                    // Deletion of this Sentinel is handled by HandleOwnSentinelDeleted. The
                    // Magneto-side handler for SentinelDeletedMessage raises CheckTextFile
                    // instead.
                    FormSet.ClearTextFile<SentinelDeletedMessage>(sentinelClient.mk.OfType<SentinelDeletedMessage>(), HandleOwnSentinelDeleted, HandleError);
                    FormSet.ClearTextFile<CreateNewSessionRequestMessage>(sentinelClient.mk.OfType<CreateNewSessionRequestMessage>(), HandleCreateNewSessionRequest, HandleError);
                    FormSet.ClearTextFile<LndRequestMessage>(sentinelClient.mk.OfType<LndRequestMessage>(), HandleLndRequestMessage, HandleError);
                    FormSet.ClearTextFile<LndStopMessage>(sentinelClient.mk.OfType<LndStopMessage>(), HandleLndStopMessage, HandleError);
                    FormSet.ClearTextFile<AdminSessionAppropriationMessage>(sentinelClient.mk.OfType<AdminSessionAppropriationMessage>(), HandleAdminSessionAppropriationMessage, HandleError);

                    if (start)
                        sentinelClient.RebuildMenuItem();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        /// <summary>
        /// After UpdatePartition the field still holds this instance. Only UpdateSentinelClient
        /// replaces it, so ShowPane and the null checks elsewhere keep seeing a non-null client.
        /// </summary>
        private void HandleOwnSentinelDeleted(SentinelDeletedMessage message)
        {
            sentinelClient.UpdatePartition();

            var handler = SavePlugin;
            if (handler == null)
                return;

            handler(message);
        }
        private void HandleSentinelSessionStates(SentinelSessionSyncState[] states)
        {
            var handler = EditReference;
            if (handler == null)
                return;

            handler(states);
        }

        /// <summary>
        /// Merges configuration JSON into the persisted server settings and returns the stored
        /// object. If a configuration with the given ID exists, its fields are overwritten from the
        /// JSON. Otherwise a new ServerConfiguration is appended and filled from it. The whole
        /// read, modify and save sequence runs under a lock on the settings object, so two callers
        /// cannot interleave their edits.
        /// </summary>
        public ServerConfiguration PrintReference(string configID, string configJson, string genericPacketType)
        {
            ServerConfiguration configuration;
            var settings = serverSettingStorage.GetServerSettings();

            lock (settings)
            {
                configuration = settings.Configurations.FirstOrDefault(config => config.ID == configID);
                if (configuration != null)
                    SettingsBase.DeserializeInto(configJson, configuration);
                else
                {
                    configuration = new ServerConfiguration();
                    settings.Configurations.Add(configuration);
                    SettingsBase.DeserializeInto(configJson, configuration);
                }

                // When the configuration's Engine.PingTypeID names no known packet generator, it
                // is replaced with the ID that FileLayout.CopyPciture picks from the list for the
                // given generic packet type.
                if (!packetGenerators.Any(item => item.ID == configuration.Engine.PingTypeID))
                {
                    string producerID = FileLayout.CopyPciture(packetGenerators, genericPacketType);
                    configuration.Engine.PingTypeID = producerID;
                }

                serverSettingStorage.SaveServerSettings(settings);
            }

            return configuration;
        }
        /// <summary>
        /// The accepted reply is sent through the ToolboxLayout before BuildQueue is raised.
        /// Listeners therefore run after the reply has been handed to the client, and the reply is
        /// still sent when no listener exists.
        /// </summary>
        private void HandleLndRequestMessage(LndRequestMessage message)
        {
            LndRequestAcceptedMessage reply = new LndRequestAcceptedMessage()
            {
                RequestGuid = message.RequestGuid,
                MagnetoUniqueID = message.MagnetoUniqueID
            };

            ShowPane?.BatchBuildComponent(reply);

            var callback = BuildQueue;
            if (callback == null)
                return;

            callback(message);
        }
        private void HandleLndStopMessage(LndStopMessage message)
        {
            var handler = RemoveDisk;
            if (handler == null)
                return;

            handler(message);
        }
        private void HandleAdminSessionAppropriationMessage(AdminSessionAppropriationMessage message)
        {
            var appropriationHandler = QuoteBuilder;

            if (appropriationHandler != null)
                appropriationHandler(message);
        }
        /// <summary>
        /// Declared async void, so no exception can reach a caller. Every failure is answered with
        /// an unsuccessful CreateNewSessionResultMessage carrying the same request IDs, or reported
        /// through HandleError if sending that answer itself fails.
        /// </summary>
        private async void HandleCreateNewSessionRequest(CreateNewSessionRequestMessage createNewSessionRequestMessage)
        {
            string configID = null;
            ActionScope context = null;
            try
            {
                configID = createNewSessionRequestMessage.ConfigID;
                // The configuration is stored before the target is parsed, so it stays saved even
                // when the session later fails to start.
                ServerConfiguration config = PrintReference(createNewSessionRequestMessage.ConfigID, createNewSessionRequestMessage.ConfigJson, createNewSessionRequestMessage.GenericPacketType);
                context = ActionScope.BatchBuildPage(createNewSessionRequestMessage.TargetDescription);

                // DNS resolution happens only when the target description produced no IP address.
                // A literal address skips the lookup.
                if (context.IPAddress == null)
                {
                    try
                    {
                        context.IPAddress = await FileStack.IncreaseTextFile(context);
                    }
                    catch (Exception ex)
                    {
                        // Hostname failures send their own result message and return, so
                        // PrintBitmap is not raised for them. The error text names the hostname
                        // and the resolver's message.
                        sentinelClient?.BatchBuildComponent(new CreateNewSessionResultMessage()
                        {
                            SessionID = createNewSessionRequestMessage.SessionID,
                            RequestUniqueID = createNewSessionRequestMessage.RequestUniqueID,
                            SentinelID = createNewSessionRequestMessage.SentinelID,
                            SentinelUniqueID = createNewSessionRequestMessage.SentinelUniqueID,
                            SessionUniqueID = createNewSessionRequestMessage.SessionUniqueID,
                            MagnetoUniqueID = createNewSessionRequestMessage.MagnetoUniqueID,
                            ErrorMessage = string.Format("Unable to resolve hostname '{0}': {1}", context.Hostname, ex.Message),
                            Successful = false
                        });

                        return;
                    }
                }

                // The session name always carries a single "Remote-" prefix: "abc" and
                // "Remote-abc" both become "Remote-abc". The trace interval arrives in
                // milliseconds.
                startNewSession(createNewSessionRequestMessage.TargetDescription, context.IPAddress, context.Hostname, configID, TimeSpan.FromMilliseconds(createNewSessionRequestMessage.TraceInterval), "Remote-" + createNewSessionRequestMessage.SessionUniqueID.Replace("Remote-", ""), createNewSessionRequestMessage.SessionID, CollectorMode.Remote, null, createNewSessionRequestMessage.SentinelUniqueID, createNewSessionRequestMessage.SentinelID, false);
                // The sync state is handed to the ToolboxLayout only after the session has
                // started, so a failed start never reports a synced session.
                sentinelClient?.DetachCondition(new SentinelSessionSyncState
                {
                    SentinelID = createNewSessionRequestMessage.SentinelID,
                    SessionID = createNewSessionRequestMessage.SessionID,
                    SessionUniqueID = createNewSessionRequestMessage.SessionUniqueID,
                    OriginalTarget = createNewSessionRequestMessage.TargetDescription,
                });

                // The success result carries the resolved hostname and the IP address as text;
                // context.IPAddress is non-null here because of the branch above.
                sentinelClient?.BatchBuildComponent(new CreateNewSessionResultMessage()
                {
                    SessionID = createNewSessionRequestMessage.SessionID,
                    RequestUniqueID = createNewSessionRequestMessage.RequestUniqueID,
                    SentinelUniqueID = createNewSessionRequestMessage.SentinelUniqueID,
                    SentinelID = createNewSessionRequestMessage.SentinelID,
                    SessionUniqueID = createNewSessionRequestMessage.SessionUniqueID,
                    MagnetoUniqueID = createNewSessionRequestMessage.MagnetoUniqueID,
                    TargetHostname = context.Hostname,
                    TargetIPAddress = context.IPAddress.ToString(),
                    Successful = true
                });
            }
            catch (Exception ex)
            {
                // Nested try: a failure while raising PrintBitmap or sending the error result
                // falls through to HandleError instead of escaping the async void method.
                try
                {
                    var handler = PrintBitmap;
                    if (handler != null)
                        handler(ex);

                    sentinelClient?.BatchBuildComponent(new CreateNewSessionResultMessage()
                    {
                        SessionID = createNewSessionRequestMessage.SessionID,
                        RequestUniqueID = createNewSessionRequestMessage.RequestUniqueID,
                        SentinelID = createNewSessionRequestMessage.SentinelID,
                        SentinelUniqueID = createNewSessionRequestMessage.SentinelUniqueID,
                        SessionUniqueID = createNewSessionRequestMessage.SessionUniqueID,
                        MagnetoUniqueID = createNewSessionRequestMessage.MagnetoUniqueID,
                        ErrorMessage = ex.Message,
                        Successful = false
                    });
                }
                catch (Exception ex2)
                {
                    HandleError(ex2);
                }
            }
        }

        /// <summary>
        /// Links one session to the ViewDictionary in both directions and needs that client to
        /// exist, throwing otherwise. Messages from the session's FormatSolution sequence are
        /// posted to the client. BatchUpdateMessage items whose SessionID equals
        /// start.DisposeSelection are applied to the session through HandleBatchUpdate. Both
        /// subscriptions are disposed when the session raises SplitFunction.
        /// </summary>
        public void DetachCondition(ActionConverter start)
        {
            if (magnetoClient == null)
                throw new Exception("ViewDictionary is not initialised.");

            // Each message is checked for SessionID and SentinelID as it passes. An exception
            // thrown inside a Select selector ends that Rx subscription with OnError, so one
            // message with a missing ID stops all further forwarding for the session.
            IDisposable sessionDispose = FormSet.ClearTextFile<IMagnetoMessageForSession>(start.FormatSolution().Select(message =>
            {
                if (String.IsNullOrEmpty(start.SessionID))
                    throw new Exception("start session has no SessionID - unable to process.");

                if (String.IsNullOrEmpty(start.SentinelID))
                    throw new Exception("start session has no SentinelID - unable to process.");

                return message;
            }), PostToMagneto, HandleError);

            // The filter is fixed when this method runs and reads from the ViewDictionary current
            // at that moment; a later rebuild of magnetoClient does not move this subscription.
            var batchMessages = magnetoClient.lt.OfType<BatchUpdateMessage>().Where(message => message.SessionID == start.DisposeSelection);
            IDisposable batchDispose = FormSet.ClearTextFile<BatchUpdateMessage>(batchMessages, Observer.Create<BatchUpdateMessage>(message => HandleBatchUpdate(start, message)), HandleError);

            start.SplitFunction += (session => { sessionDispose.Dispose(); batchDispose.Dispose(); });
        }

        /// <summary>
        /// Increments the persisted counter, saves it and returns the new value, all under a lock
        /// on the settings object, so concurrent callers never receive the same ID. For example, a
        /// stored 41 becomes 42, and 42 is returned.
        /// </summary>
        private long NextExceptionBundleID()
        {
            var clientSettings = settingStorage.GetMagHubClientSettings();

            lock (clientSettings)
            {
                clientSettings.LastSentinelExceptionBundleID++;
                MagHubClientSettings saved = settingStorage.SaveMagHubClientSettings(clientSettings);
                return clientSettings.LastSentinelExceptionBundleID;
            }
        }
        /// <summary>
        /// Sends a session's data out through the ToolboxLayout and applies incoming commands to
        /// it; the ToolboxLayout must exist or this throws. The CompositeDisposable collects the
        /// send queue link and the message subscription, so SplitFunction disposes both at once.
        /// </summary>
        public void BatchBuildComponent(ActionConverter start)
        {
            if (sentinelClient == null)
                throw new Exception("ToolboxLayout is not initialised.");

            var dispose = new CompositeDisposable();
            // Each exception the session reports is bundled with CreateBundleFromException and
            // sent as a one-bundle BatchUpdateMessage with the next persisted bundle ID. Nothing
            // is sent while sentinelClient is null.
            start.EnableBuilder += new DomainOptions(ex =>
            {
                if (sentinelClient != null)
                {
                    var bundle = CreateBundleFromException(ex);

                    sentinelClient?.EnableNode(new BatchUpdateMessage
                    {
                        SessionID = start.DisposeSelection,
                        ExceptionBundles = new[] { new ExceptionBundleMessageData {
                                ObjectID = NextExceptionBundleID(),
                                ExceptionBundleJson = bundle.ToJson(Formatting.None) } }
                    });
                }
            });

            // BoundedCapacity 1 with MaxDegreeOfParallelism 1 means at most one item is held and
            // one send pass runs at a time. Each pass re-enumerates EnableNode, which resumes from
            // the counters it last advanced. The bool value itself is ignored.
            var queue = new ActionBlock<bool>(async delegate (bool b)
            {
                try
                {
                // A pass does nothing unless the current client's OpenSelection is true; a null
                // client counts as false.
                if (!(sentinelClient?.OpenSelection ?? false))
                    return;

                foreach (var message in EnableNode(start))
                {
                    // Checked before each send, so closing the session stops the pass between
                    // messages instead of after the whole sequence.
                    if (start.Status == CollectorStatus.Closed)
                        return;

                    // Each send is awaited before the next item is produced. If the client
                    // disappears mid-pass, a completed false task stands in, so the loop ends
                    // without throwing.
                    await (sentinelClient?.EnableNode(message) ?? Task.FromResult(false));
                }
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }, new ExecutionDataflowBlockOptions { BoundedCapacity = 1, MaxDegreeOfParallelism = 1 });
            var queueDispose = start.bbv.LinkTo(queue);
            dispose.Add(queueDispose);

            // Only messages that implement IMagnetoMessageForSession and whose SessionID equals
            // start.DisposeSelection reach HandleSessionMessage.
            var messages = sentinelClient.mk.OfType<IMagnetoMessageForSession>().Where(message => message.SessionID == start.DisposeSelection);
            // When the incoming sequence completes, the session is disposed unless it is already
            // Closed.
            var messagesDispose = FormSet.ClearTextFile<IMagnetoMessageForSession>(messages, Observer.Create<IMagnetoMessageForSession>(message => HandleSessionMessage(start, message), HandleSessionMessageError, () =>
            {
                if (start.Status != CollectorStatus.Closed)
                    start.Dispose();
            }), HandleError);

            dispose.Add(messagesDispose);
            start.SplitFunction += session => dispose.Dispose();

            // Closes the session when the ToolboxLayout raises ExtractConnection with a matching
            // SessionID; a null message does not match because of the null-conditional access.
            sentinelClient.ExtractConnection += (message => { if (message?.SessionID == start.DisposeSelection) start.Close(false); });
        }

        /// <summary>
        /// Lazily yields the session's unsent data in a fixed order: host updates, new routes,
        /// comments, then sample sets. Each group is sent only when the session's last ID is above
        /// the last ID recorded in updateState. updateState's counter moves forward as each item is
        /// produced, so a partly enumerated sequence has advanced only up to the last item it
        /// actually yielded.
        /// </summary>
        public IEnumerable<BatchUpdateMessage> EnableNode(ActionConverter start)
        {
            var sessionKey = new SessionKey { sid = start.DisposeSelection };
            var state = start.UncheckConfig();
            // PublishStore on the ToolboxLayout supplies the sent-so-far counters for this session
            // ID, so a null sentinelClient throws NullReferenceException on the first MoveNext.
            var updateState = sentinelClient.PublishStore(sessionKey.sid);

            // First handle all HostUpdates
            if (state.LastHostUpdateID > updateState.LastHostUpdateID)
            {
                // Hosts are sent one per message; each message's ObjectID becomes the new
                // LastHostUpdateID.
                var hosts = start.Hosts.GetHostsAfterUpdateNumber(updateState.LastHostUpdateID);
                for (int index = 0; index < hosts.Length; index++)
                {
                    HostMessageData message = new HostMessageData(hosts[index]);
                    updateState.LastHostUpdateID = message.ObjectID;

                    yield return new BatchUpdateMessage()
                        {
                            SessionID = sessionKey.sid,
                            HostUpdates = new HostMessageData[] { message }
                        };
                }
            }

            // Next handle all new routes
            if (state.LastRouteID > updateState.LastRouteID)
            {
                // Routes are read for the range between the last sent ID and the session's current
                // last ID, one per message.
                foreach (var route in start.CheckGroup(updateState.LastRouteID, state.LastRouteID))
                {
                    RouteMessageData message = new RouteMessageData(route);
                    updateState.LastRouteID = message.ObjectID;

                    yield return new BatchUpdateMessage()
                        {
                            SessionID = sessionKey.sid,
                            NewRoutes = new RouteMessageData[] { message }
                        };
                }
            }

            // Next handle all new comments.
            if (state.LastCommentUpdateID > updateState.LastCommentUpdateID)
            {
                // Comments after the last sent update ID are sent one per message, each advancing
                // LastCommentUpdateID.
                foreach (var comment in start.ResolveGroup(updateState.LastCommentUpdateID))
                {
                    CommentMessageData message = new CommentMessageData(comment);
                    updateState.LastCommentUpdateID = message.ObjectID;

                    yield return new BatchUpdateMessage()
                            {
                                SessionID = sessionKey.sid,
                                CommentUpdates = new CommentMessageData[] { message }
                            };
                }
            }

            // Next handle all new sample sets in blocks of 50.
            if (state.LastSampleSetID > updateState.LastSampleSetID)
            {
                // Collects sample sets into groups; BuildStore empties the list each time it emits
                // one, and the list is then refilled.
                var sampleSetBatch = new SampleSetBatch { sampleSetUpdates = new List<SampleSetMessageData>() };

                foreach (var set in start.DetachBookmark(updateState.LastSampleSetID, state.LastSampleSetID))
                {
                    // These two checks keep only sets in the half-open range (last sent, current
                    // last], whatever DetachBookmark returns.
                    if (set.DbID <= updateState.LastSampleSetID)
                        continue;

                    if (set.DbID > state.LastSampleSetID)
                        continue;

                    SampleSetMessageData message = new SampleSetMessageData(set);
                    updateState.LastSampleSetID = message.ObjectID;

                    sampleSetBatch.sampleSetUpdates.Add(message);

                    // A batch is emitted each time the list reaches 50 entries. For example, 123
                    // new sets give two batches of 50, and 23 are left for the step below.
                    if (sampleSetBatch.sampleSetUpdates.Count < 50)
                        continue;

                    yield return BuildStore(ref sessionKey, ref sampleSetBatch);
                }

                // A remainder above 10 goes out as one batch; 1 to 10 leftover sets go out one
                // message each. For example, 23 leftovers make a single batch, while 7 make seven
                // messages.
                if (sampleSetBatch.sampleSetUpdates.Count > 10)
                {
                    yield return BuildStore(ref sessionKey, ref sampleSetBatch);
                }
                else if (sampleSetBatch.sampleSetUpdates.Count > 0)
                {
                    foreach (var sampleSet in sampleSetBatch.sampleSetUpdates)
                    {
                        // LastSampleSetID already reached the last leftover's ID in the loop
                        // above, so each assignment here is at or below that value.
                        updateState.LastSampleSetID = sampleSet.ObjectID;

                        yield return new BatchUpdateMessage()
                        {
                            SessionID = sessionKey.sid,
                            NewSampleSets = new SampleSetMessageData[] { sampleSet }
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Dispatches on the runtime type of the message. Hold closes the session. Resume starts it
        /// unless an admin paused it. Pause pauses it unless it is Paused or AdminPaused. Settings
        /// are stored and then selected, and a trace interval is applied. Any other type throws
        /// ArgumentException. Start and Pause return tasks that are not awaited here.
        /// </summary>
        private void HandleSessionMessage(ActionConverter session, IMagnetoMessageForSession message)
        {
            if (message as HoldMessage != null)
            {
                session.Close(false);
            }
            else if (message as ResumeMessage != null)
            {
                if (session.Status != CollectorStatus.AdminPaused)
                {
                    var task = session.Start();
                }
            }
            else if (message as PauseMessage != null)
            {
                if (session.Status != CollectorStatus.Paused)
                {
                    if (session.Status != CollectorStatus.AdminPaused)
                    {
                        var task = session.Pause();
                    }
                }
            }
            else if (message as SetSettingsMessage != null)
            {
                var setSettingsMessage = (SetSettingsMessage)message;

                // Need to handle either existing configuration to set, or new configuration
                ServerConfiguration configuration = PrintReference(setSettingsMessage.ConfigID, setSettingsMessage.ConfigJson, setSettingsMessage.GenericPacketType);
                // The session is switched to the configuration by ID after PrintReference has
                // saved it, so the selected ID always exists in the stored settings.
                session.SetConfiguration(setSettingsMessage.ConfigID);
            }
            else if (message as TraceIntervalMessage != null)
            {
                var traceIntervalMessage = (TraceIntervalMessage)message;

                // The interval arrives in milliseconds.
                session.SetTraceInterval(TimeSpan.FromMilliseconds(traceIntervalMessage.Interval));
            }
            else
                throw new ArgumentException("Unhandled message type: " + message.GetType());
        }
        /// <summary>
        /// Applies one incoming batch to the session; ProcessStub unpacks it.
        /// </summary>
        private void HandleBatchUpdate(ActionConverter start, BatchUpdateMessage message)
        {
            ProcessStub(start, message);
        }
        /// <summary>
        /// Applies one received item to a session, dispatching on its runtime type, and ignores
        /// everything once the session is Closed. Host, route, sample set, comment and exception
        /// bundle data are applied directly. A BatchUpdateMessage is unpacked and each part is
        /// passed back through this method. Any other type throws ArgumentException.
        /// </summary>
        private void ProcessStub(ActionConverter start, object message)
        {
            if (start.Status == CollectorStatus.Closed)
                return;

            var hostMessage = message as HostMessageData;

            if (hostMessage != null)
            {
                if (hostMessage.HostID != 1)
                { // Don't overwrite the local host with information from the server.
                    var host = start.Hosts.GetHostByHostID(hostMessage.HostID);
                    // IPAddress.Parse throws FormatException for text that is not an address,
                    // before any host is changed.
                    var ip = IPAddress.Parse(hostMessage.IPAddress);

                    if (host != null)
                    {
                        start.Hosts.SetAliasName(host, hostMessage.Alias);
                        start.Hosts.SetDnsHostName(host, hostMessage.Hostname);

                        if (hostMessage.HostID == 1)
                        {
                            bool success = host.PrintBitmap(ip);
                            if (success == false)
                            { // Trigger DNS lookup.
                                start.SearchEditor(ip, ActionScope.BatchBuildPage(start.OriginalTarget));
                            }
                        }
                    }
                    else
                    { // This is a new Host.
                        // An unknown host ID is added with the sender's ID, and its update number
                        // is set to the message's ObjectID.
                        FunctionDesigner newHost = new FunctionDesigner(hostMessage.HostID, hostMessage.Hostname, ip, hostMessage.Alias);

                        newHost.UpdateNumber = hostMessage.ObjectID;
                        start.Hosts.AddHostWithKnownID(newHost);
                    }
                }
                return;
            }

            var routeMessage = message as RouteMessageData;
            if (routeMessage != null)
            {
                // Hosts are looked up by ID in the listed order. The route takes the message's
                // ObjectID as its RouteID and is marked complete.
                var route = new SolutionTree(routeMessage.HostIDs.Select(hostID => start.Hosts.GetHostByHostID(hostID)).ToArray()) { RouteID = routeMessage.ObjectID, IsComplete = true };

                start.Entities.Routes.SavePlugin(route);
                return;
            }

            var sampleSetMessage = message as SampleSetMessageData;
            if (sampleSetMessage != null)
            {
                SolutionTree route;
                // The route lookup and the fallback lookup run under the Entities lock, so two
                // sample sets for the same missing route do not both try to add it.
                lock (start.Entities)
                {
                    route = start.Entities.Routes.ViewResource(sampleSetMessage.RouteID);

                    if (route == null)
                    {
                        // A route still missing after the NavigateQueue lookup is an error for
                        // this sample set.
                        route = start.NavigateQueue.AddCondition(start.Entities, start.Hosts, sampleSetMessage.RouteID);

                        if (route == null)
                            throw new Exception("Unable to lookup / add route by ID: " + sampleSetMessage.RouteID);
                    }
                }

                var span = TimeSpan.FromMilliseconds(sampleSetMessage.TraceInterval);

                // Values whose millisecond reading exceeds 10 minutes are divided by 10000 and
                // read as milliseconds again. For example, 6,000,000 is 100 minutes, so it becomes
                // 600 ms, while 30,000 stays 30 s.
                if (span.TotalMinutes > 10)
                {
                    span = TimeSpan.FromMilliseconds(sampleSetMessage.TraceInterval / 10000u);
                }

                // The latency bytes are copied raw into floats, four bytes each: 12 bytes give 3
                // latencies. Buffer.BlockCopy uses the machine's byte order.
                var latencies = new float[sampleSetMessage.Latencies.Length / 4]; // Float's are 4 bytes long
                Buffer.BlockCopy(sampleSetMessage.Latencies, 0, latencies, 0, sampleSetMessage.Latencies.Length);

                var sampleSet = new ToolboxHelper(sampleSetMessage.IsStartTrace, DirectoryEventArgs.BatchBuildPage(sampleSetMessage.SampleSetDateTime), span, route) { IsComplete = true };

                int index = 0;
                // Latencies are matched to hops in the enumeration order of route.Hosts, so the
                // sender's byte order must follow that same hop order.
                foreach (var entry in route.Hosts)
                {
                    sampleSet.HostLatencies[entry.Key] = latencies[index++];
                }

                // Added under the SampleSets lock, so other code locking the same collection does
                // not see a partly updated set list.
                lock (start.Entities.SampleSets)
                {
                    start.Entities.SampleSets.CheckAspect(sampleSet);
                }

                // The message's ObjectID is handed on with the sample set.
                start.OrderFunction(this, sampleSet, sampleSetMessage.ObjectID);

                foreach (var entry in route.Hosts)
                {
                    // One NetworkToken per hop, carrying that hop's latency, its hop number, the
                    // route's host IDs and the trace interval.
                    var node = new NetworkToken(start.CollectorID, entry.Value.HostID, sampleSet.TraceDatime)
                    {
                        Latency = sampleSet.HostLatencies[entry.Key],
                        TraceComplete = true,
                        HopNumber = entry.Key,
                        RouteHosts = sampleSet.ClearTextFile.Hosts.GetHostIDs(),
                        TraceInterval = sampleSet.TraceInterval
                    };

                    start.ClosePackage(node);
                }

                return;
            }

            var commentMessage = message as CommentMessageData;
            if (commentMessage != null)
            {
                var comment = new SymbolHelper()
                {
                    CommentID = commentMessage.CommentID,
                    Deleted = commentMessage.Deleted,
                    Contents = commentMessage.CommentValue,
                    Date = DirectoryEventArgs.BatchBuildPage(commentMessage.DateTime),
                    UpdateNumber = commentMessage.ObjectID
                };

                // A deleted comment is removed. Otherwise it becomes an Update when
                // Comments.BatchBuildPage returns true for its ID, and an Add when it returns
                // false.
                var action = comment.Deleted ? CommentAction.Remove : start.Entities.Comments.BatchBuildPage(comment.CommentID) ? CommentAction.Update : CommentAction.Add;

                start.UpdateComment(comment, action);
                return;
            }

            var exceptionBundleMessage = message as ExceptionBundleMessageData;
            if (exceptionBundleMessage != null)
            {
                // The bundle JSON travels inside a WindowLoader exception, with its ObjectID
                // stored under "BundleID" in the exception's Data.
                var ex = new WindowLoader("Magneto ExceptionBundle ID ", exceptionBundleMessage.ExceptionBundleJson);
                ex.Data["BundleID"] = exceptionBundleMessage.ObjectID;

                start.QuoteDevice(ex);
                return;
            }

            var batchUpdateMessage = message as BatchUpdateMessage;
            // Parts are applied in this order: hosts, routes, sample sets, comments, exception
            // bundles. Hosts and routes from one batch therefore exist before sample sets that
            // refer to them are applied.
            if (batchUpdateMessage != null)
            { // Unpack the batch message and handle recursively
                if (batchUpdateMessage.HostUpdates != null)
                {
                    HostMessageData[] hosts = batchUpdateMessage.HostUpdates;
                    for (int index = 0; index < hosts.Length; index++)
                    {
                        HostMessageData host = hosts[index];
                        ProcessStub(start, host);
                    }
                }
                if (batchUpdateMessage.NewRoutes != null)
                {
                    RouteMessageData[] routes = batchUpdateMessage.NewRoutes;
                    for (int index = 0; index < routes.Length; index++)
                    {
                        RouteMessageData route = routes[index];
                        ProcessStub(start, route);
                    }
                }
                if (batchUpdateMessage.NewSampleSets != null)
                {
                    SampleSetMessageData[] sampleSets = batchUpdateMessage.NewSampleSets;
                    for (int index = 0; index < sampleSets.Length; index++)
                    {
                        SampleSetMessageData set = sampleSets[index];
                        ProcessStub(start, set);
                    }
                }
                if (batchUpdateMessage.CommentUpdates != null)
                {
                    CommentMessageData[] comments = batchUpdateMessage.CommentUpdates;
                    for (int index = 0; index < comments.Length; index++)
                    {
                        CommentMessageData comment = comments[index];
                        ProcessStub(start, comment);
                    }
                }
                if (batchUpdateMessage.ExceptionBundles != null)
                {
                    ExceptionBundleMessageData[] exceptionBundles = batchUpdateMessage.ExceptionBundles;
                    for (int index = 0; index < exceptionBundles.Length; index++)
                    {
                        ExceptionBundleMessageData exceptionBundle = exceptionBundles[index];
                        ProcessStub(start, exceptionBundle);
                    }
                }
            }
            else
                throw new ArgumentException("Unhandled message type: " + message.GetType());
        }
        /// <summary>
        /// Callback given to errorThrottle; it raises the same CopyPciture event as HandleError.
        /// </summary>
        private void HandleThrottledError(Exception ex)
        {
            var handler = CopyPciture;
            if (handler == null)
                return;

            handler(ex);
        }

        private void HandleMagnetoUpdated()
        {
            var handler = BatchBuildPage;
            if (handler == null)
                return;

            handler();
        }

        private void HandleMagnetoConnectionResult(StreamConnectionResult isConnected)
        {
            var handler = IncreaseTextFile;
            if (handler == null)
                return;

            handler(isConnected);
        }

        private void HandleSessionDeletedMessage(SessionDeletedMessage message)
        {
            var handler = ViewResource;
            if (handler != null)
                handler(message);
        }

        private void HandleSentinelDeletedMessage(SentinelDeletedMessage message)
        {
            var handler = CheckTextFile;
            if (handler != null)
                handler(message);
        }
        /// <summary>
        /// The connection state is passed on as its int value in
        /// MagnetoClientConnectionChangedArgs.
        /// </summary>
        private void HandleMagnetoConnectionStateChanged(FormResolver state)
        {
            var handler = RebuildMenuItem;
            if (handler == null)
                return;

            handler(new MagnetoClientConnectionChangedArgs { State = (int)state });
        }
        /// <summary>
        /// Passes the current sentinelClient field, which may differ from the instance that raised
        /// the update if a rebuild happened in between.
        /// </summary>
        private void HandleSentinelUpdated()
        {
            var handler = OpenSelection;
            if (handler != null)
                handler(sentinelClient);
        }
        private void HandleSentinelConnectionResult(StreamConnectionResult isConnected)
        {
            var handler = ClearBookmark;
            if (handler == null)
                return;

            handler(isConnected, sentinelClient);
        }
        /// <summary>
        /// Reads magnetoClient when each message arrives, so messages follow the instance current
        /// at that moment, not the one present when DetachCondition subscribed.
        /// </summary>
        private void PostToMagneto(IMagnetoMessageForSession message)
        {
            magnetoClient.lv.Post(message);
        }

        private void HandleSessionMessageError(Exception ex)
        {
            HandleError(ex);
        }
        /// <summary>
        /// Copies the collected sample sets into a new batch's NewSampleSets array and then clears
        /// the list. The emitted batch keeps its own array while the same list is refilled. For
        /// example, a list of 50 becomes a 50-element array and the list is left empty.
        /// </summary>
        private static BatchUpdateMessage BuildStore(ref SessionKey sessionKey, ref SampleSetBatch sampleSetBatch)
        {
            BatchUpdateMessage batch;
            batch = new BatchUpdateMessage()
            {
                SessionID = sessionKey.sid
            };
            batch.NewSampleSets = sampleSetBatch.sampleSetUpdates.ToArray();
            sampleSetBatch.sampleSetUpdates.Clear();
            return batch;
        }
        /// <summary>
        /// Wraps the session ID so BuildStore can take it by ref; it has no other role.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct SessionKey
        {
            public long sid;
        }
        /// <summary>
        /// Holds the shared list of pending sample set messages that BuildStore drains.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct SampleSetBatch
        {
            public List<SampleSetMessageData> sampleSetUpdates;
        }
    }
}
