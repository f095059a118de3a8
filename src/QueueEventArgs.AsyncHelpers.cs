/*
 * Implements the asynchronous operations of QueueEventArgs: importing an exported session from a
 * byte array into a new local collector, deleting a session on a worker thread, pulling a session
 * through a licensed call, refreshing the stored list of sentinel clients, and starting or
 * stopping an LND request over the messaging link. Small nested classes hold the values a callback
 * needs, such as a session ID or a request message, so that their ReduceMethod can be passed as a
 * delegate to Task.Run or used as a reply-matching predicate. During an import a progress object
 * is updated from 0 to 1, and it is disposed ten seconds after the import returns or throws.
 */
namespace IxdaRex
{
    public partial class QueueEventArgs : Remoting.RemotableService, System.IDisposable, Seldevel.Controller.IPingServer
    {
        private sealed partial class IconQueue
        {
            /// <summary>
            /// Disposes the progress object only after a ten-second delay. ImportSessionAsync
            /// starts this on the thread pool from its finally block, so disposal follows the
            /// import whether it succeeded, was cancelled or threw.
            /// </summary>
            internal async System.Threading.Tasks.Task ReduceMethod()
            {
                await System.Threading.Tasks.Task.Delay(System.TimeSpan.FromSeconds(10.0));
                this.keywordsList.Dispose();
            }
        }

        /// <summary>
        /// Carries a session ID and the converter into a callback that runs on the thread pool
        /// during a resumed import. The owning QueueEventArgs is reached through ehz.eia, which
        /// ImportSessionAsync sets to itself.
        /// </summary>
        private sealed class DomainOptions
        {
            /// <summary>
            /// Set only after the first resume stage succeeds; ReduceMethod must not run before
            /// then.
            /// </summary>
            public string rowKey;
            public QueueEventArgs.PluginConverter functionObj;
            internal ConditionAttribute ReduceMethod()
            {
                return this.functionObj.ehz.eia.InsertRegistry(this.rowKey, true);
            }
        }

        /// <summary>
        /// Builds a collector from exported bytes, names it, persists it when persistence is ready,
        /// then resumes it or marks it as needing an import to start. Returns the collector ID, or
        /// ConditionStream.keywordsList when a resumed import is cancelled; exportData must not be
        /// null because its Length is read.
        /// </summary>
        private async System.Threading.Tasks.Task<string> ImportSessionAsync(string sessionKey, string pathHandle, byte[] exportData, int importVersion, string userData, bool resume)
        {
            QueueEventArgs.IconQueue iconObject = new QueueEventArgs.IconQueue();
            iconObject.eia = this;
            // Begins with the shared default progress object. A non-null sessionKey that is
            // missing from bic makes TryGetValue write null, dropping the default, so the next
            // step creates a fresh ProgressInfo bound to Transport.
            iconObject.keywordsList = NodeEditor.keywordsList;
            if (sessionKey != null)
            {
                this.bic.TryGetValue(sessionKey, out iconObject.keywordsList);
            }
            if (iconObject.keywordsList == null)
            {
                iconObject.keywordsList = new Seldevel.Model.ProgressInfo(this.Transport);
            }
            try
            {
                QueueEventArgs.PluginConverter functionObj = new QueueEventArgs.PluginConverter();
                functionObj.ehz = iconObject;
                functionObj.keywordsList = this.ReduceForm(Seldevel.Controller.CollectorMode.Local, pathHandle, 0L, null, null, 0L);
                // MemoryStream wraps the whole array without copying it and is disposed as soon as
                // HidePage finishes reading.
                using (System.IO.MemoryStream targetEdit = new System.IO.MemoryStream(exportData, 0, exportData.Length))
                {
                    functionObj.ehz.keywordsList.UpdateProgress(0f, ImageStream.ReduceMethod(160095));
                    // The fourth argument is bgt's value only when PcitureProvider accepts the
                    // effective mode; otherwise it is an empty string, and it is null when bgt is
                    // null.
                    await ControlAttribute.HidePage(functionObj.keywordsList, targetEdit, functionObj.ehz.keywordsList, PcitureProvider.ReduceMethod(this.EffectiveMode.Invoke()) ? this.bgt?.ReduceMethod : string.Empty, importVersion);
                }
                if (string.IsNullOrEmpty(userData))
                {
                    if (!string.IsNullOrWhiteSpace(functionObj.keywordsList.UnregisterDomain.HostName) && ContextTree.ReduceMethod(functionObj.keywordsList.UnregisterDomain.HostName, ImageStream.ReduceMethod(12386)))
                    {
                        userData = functionObj.keywordsList.UnregisterDomain.HostName;
                    }
                    else
                    {
                        userData = functionObj.keywordsList.UnregisterDomain.IPAddress.ToString();
                    }
                }
                functionObj.keywordsList.SortActivity.OriginalTarget = userData;
                EmulatorLoader emulatorLoader;
                Seldevel.Persistence.SessionPersistenceMode sessionPersistenceMode;
                Seldevel.Controller.DynamicDnsMode dynamicDnsMode;
                // Persisted sessions use ExclusiveNew when ad hoc new sessions are enabled and
                // AppendExisting otherwise; the dynamic DNS mode is cast directly from the stored
                // integer setting.
                if (this.IsPersistenceInitialized())
                {
                    emulatorLoader = this.bgi.UpdateMemory(functionObj.keywordsList.CopyPlugin(), functionObj.keywordsList.OriginalTarget, "", "", 0L, 0L, Seldevel.Controller.CollectorMode.Local);
                    emulatorLoader.OriginalTarget = userData;
                    sessionPersistenceMode = ((this.SettingStorage.GetServerSettings().AdHocSettings.StartNewSessionsAdHocMode) ? Seldevel.Persistence.SessionPersistenceMode.ExclusiveNew : Seldevel.Persistence.SessionPersistenceMode.AppendExisting);
                    emulatorLoader.LoadPackage(sessionPersistenceMode);
                    dynamicDnsMode = (Seldevel.Controller.DynamicDnsMode)this.SettingStorage.GetServerSettings().DynamicDnsSettings.UpdateMode;
                    emulatorLoader.ClearTemplate(dynamicDnsMode);
                    functionObj.keywordsList.FormatAspect(emulatorLoader);
                    functionObj.keywordsList.AggregateRequests = this.bgi.AggregateSampleRequests;
                }
                // The alias is applied only when non-empty, so an existing AliasName survives an
                // empty lookup.
                string aliasName = AssemblyInvoker.ClearTemplate(userData).Alias;
                if (!string.IsNullOrEmpty(aliasName))
                {
                    functionObj.keywordsList.UnregisterDomain.AliasName = aliasName;
                }
                // The first and last SampleSets keys give the time range; an empty SampleSets
                // makes First throw, and the finally block still schedules disposal.
                functionObj.keywordsList.FirstStartedAt = System.Linq.Enumerable.First<System.Collections.Generic.KeyValuePair<System.DateTime, MenuList>>(functionObj.keywordsList.Entities.SampleSets).Key;
                functionObj.keywordsList.StoppedAt = System.Linq.Enumerable.Last<System.Collections.Generic.KeyValuePair<System.DateTime, MenuList>>(functionObj.keywordsList.Entities.SampleSets).Key;
                // Resuming runs three thread-pool stages in order. After each of the first two, a
                // cancellation request deletes any persisted session and ends the import early.
                if (resume)
                {
                    QueueEventArgs.DomainOptions domainoptions = new QueueEventArgs.DomainOptions();
                    domainoptions.functionObj = functionObj;
                    domainoptions.functionObj.ehz.keywordsList.UpdateProgress(0f, ImageStream.ReduceMethod(160154));
                    await System.Threading.Tasks.Task.Run(new System.Action(domainoptions.functionObj.ReduceMethod));
                    if (domainoptions.functionObj.ehz.keywordsList.CancelTokenSource.IsCancellationRequested)
                    {
                        if (this.IsPersistenceInitialized())
                        {
                            this.DeleteSession(domainoptions.functionObj.keywordsList.SessionID);
                        }
                        return ConditionStream.keywordsList;
                    }
                    // The session ID is captured before the collector is closed, because the
                    // reload looks the session up by this ID after keywordsList has been replaced.
                    domainoptions.rowKey = domainoptions.functionObj.keywordsList.SessionID;
                    await System.Threading.Tasks.Task.Run(new System.Action(domainoptions.functionObj.UncheckGroup));
                    if (domainoptions.functionObj.ehz.keywordsList.CancelTokenSource.IsCancellationRequested)
                    {
                        if (this.IsPersistenceInitialized())
                        {
                            this.DeleteSession(domainoptions.functionObj.keywordsList.SessionID);
                        }
                        return ConditionStream.keywordsList;
                    }
                    domainoptions.functionObj.keywordsList.Close(false);
                    // Between Close and the reload the converter holds ConnectionType.keywordsList
                    // instead of the closed collector.
                    domainoptions.functionObj.keywordsList = ConnectionType.keywordsList;
                    QueueEventArgs.PluginConverter reloadTarget = domainoptions.functionObj;
                    reloadTarget.keywordsList = await System.Threading.Tasks.Task.Run<ConditionAttribute>(new System.Func<ConditionAttribute>(domainoptions.ReduceMethod));
                }
                else
                {
                    // Without resume the collector is left detached from its view and flagged so
                    // that starting it requires an import first.
                    functionObj.keywordsList.SortActivity.UnregisterView();
                    functionObj.keywordsList.RequiresImportToStart = true;
                }
                // Both paths end with the collector paused, saved through bgm when present, handed
                // to OrderNetwork, and progress set to 1.
                functionObj.keywordsList.Status = Seldevel.Controller.CollectorStatus.Paused;
                if (this.bgm != null)
                {
                    this.bgm.SaveBuilder(functionObj.keywordsList, functionObj.keywordsList.UnregisterDomain, 0);
                }
                this.OrderNetwork(functionObj.keywordsList);
                functionObj.ehz.keywordsList.UpdateProgress(1f, ConditionStream.keywordsList);
                return functionObj.keywordsList.CollectorID;
            }
            finally
            {
                // The delayed disposal task is passed to PluginQueue.UncheckGroup together with an
                // Action<Exception> and is not awaited, so the method returns without waiting ten
                // seconds.
                PluginQueue.UncheckGroup(System.Threading.Tasks.Task.Run(new System.Func<System.Threading.Tasks.Task>(iconObject.ReduceMethod)), new System.Action<System.Exception>(this.bhb.Invoke));
            }
        }

        private sealed class StoreConverter
        {
            public string columnSql;
            public QueueEventArgs insecureReference;
            internal string ReduceMethod()
            {
                return this.insecureReference.DeleteSession(this.columnSql);
            }
        }

        /// <summary>
        /// Runs DeleteSession for the given session ID on the thread pool and returns the string it
        /// produces.
        /// </summary>
        private async System.Threading.Tasks.Task<string> DeleteSessionInBackgroundAsync(string graphPoints)
        {
            IxdaRex.QueueEventArgs.StoreConverter storeConverter = new IxdaRex.QueueEventArgs.StoreConverter();
            storeConverter.insecureReference = this;
            storeConverter.columnSql = graphPoints;
            return await System.Threading.Tasks.Task.Run<string>(new System.Func<string>(storeConverter.ReduceMethod));
        }

        /// <summary>
        /// Predicate that matches a ConditionAttribute to a stored session ID, using
        /// AspectTable.ReduceMethod for the comparison.
        /// </summary>
        private sealed class ResourceAttribute
        {
            public string sessionId;
            internal bool ReduceMethod(ConditionAttribute rowKey)
            {
                return AspectTable.ReduceMethod(rowKey.SessionID, this.sessionId);
            }
        }

        /// <summary>
        /// Calls BatchBuildDirectory only when a license exists, is entitled and is OK; a null
        /// GetCurrentLicense delegate, a failing license or a false result all return the second
        /// message string.
        /// </summary>
        private async System.Threading.Tasks.Task<string> PullSessionAsync(string elementNode)
        {
            Seldevel.Licensing.License license = this.GetCurrentLicense?.Invoke();
            if (license != null && license.Entitled && license.IsOK)
            {
                if (await this.bgj.BatchBuildDirectory(license.LicenseKeyCode, elementNode, this.bgt.ReduceMethod))
                {
                    return ImageStream.ReduceMethod(160207);
                }
            }
            return ImageStream.ReduceMethod(160264);
        }

        /// <summary>
        /// Predicate that selects Magneto-mode sessions whose AllocateActivator equals the
        /// snapshot's HubSessionID.
        /// </summary>
        private sealed class ComponentSettings
        {
            public Seldevel.Persistence.ISessionSnapshot session;
            internal bool ReduceMethod(ConditionAttribute sessionInfo)
            {
                return sessionInfo.bda == Seldevel.Controller.CollectorMode.Magneto && sessionInfo.AllocateActivator == this.session.HubSessionID;
            }
        }

        /// <summary>
        /// Returns null without contacting anything when InsertFunction is true or the link is
        /// missing. A null client list also returns null and leaves the stored settings unchanged.
        /// </summary>
        private async System.Threading.Tasks.Task<Seldevel.Controller.ClientSentinelInfo[]> RefreshSentinelInfosAsync()
        {
            if (this.InsertFunction())
            {
                return null;
            }
            if (this.bgj == null || this.bgj.OrderIcon == null)
            {
                return null;
            }
            ClientSite[] array2 = await this.bgj.OrderIcon.OrderIcon();
            Seldevel.Controller.ClientSentinelInfo[] array = null;
            if (array2 != null)
            {
                System.Collections.Generic.IEnumerable<Seldevel.Controller.ClientSentinelInfo> enumerable = System.Linq.Enumerable.Select<ClientSite, Seldevel.Controller.ClientSentinelInfo>(array2, new System.Func<ClientSite, Seldevel.Controller.ClientSentinelInfo>(QueueEventArgs.dz.keywordsList.TestDirectory));
                if (enumerable != null)
                {
                    array = System.Linq.Enumerable.ToArray<Seldevel.Controller.ClientSentinelInfo>(enumerable);
                }
            }
            if (array != null)
            {
                // Sorting by the LoadBitmap key with the default string comparer gives the stored
                // list a stable order between refreshes.
                array = System.Linq.Enumerable.ToArray<Seldevel.Controller.ClientSentinelInfo>(System.Linq.Enumerable.OrderBy<Seldevel.Controller.ClientSentinelInfo, string>(array, new System.Func<Seldevel.Controller.ClientSentinelInfo, string>(QueueEventArgs.dz.keywordsList.LoadBitmap)));
                Seldevel.Controller.MagHubClientSettings settings = this.SettingStorage.GetMagHubClientSettings();
                // Clear, AddRange and save happen under a lock on the settings object, so other
                // code locking that instance never sees the list half-replaced.
                lock (settings)
                {
                    settings.SentinelInfos.Clear();
                    settings.SentinelInfos.AddRange(array);
                    this.SettingStorage.SaveMagHubClientSettings(settings);
                }
            }
            return array;
        }

        /// <summary>
        /// Predicate that accepts only the acceptance message whose RequestGuid matches the request
        /// just sent.
        /// </summary>
        private sealed class AspectList
        {
            public MagHubShared.Messaging.Messages.MagnetoMessages.LndRequestMessage info;
            internal bool ReduceMethod(MagHubShared.Messaging.Messages.SentinelMessages.LndRequestAcceptedMessage rowKey)
            {
                return AspectTable.ReduceMethod(rowKey.RequestGuid, this.info.RequestGuid);
            }
        }

        /// <summary>
        /// Throws when no link is available. The metadata becomes the RequestGuid and is what ties
        /// the acceptance reply to this request; true is returned once LoadBitmap completes, given
        /// a token that cancels after ten seconds.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> StartLndRequestAsync(long clientUniqueID, string metadata, bool useProtocolArp, bool useProtocolSsdp, bool useProtocolSubnetPing, bool useProtocolZeroconf)
        {
            IxdaRex.QueueEventArgs.AspectList aspectList = new IxdaRex.QueueEventArgs.AspectList();
            LineInvoker lineInvoker = this.bgj?.OrderIcon;
            if (lineInvoker == null)
            {
                throw new System.Exception(ImageStream.ReduceMethod(160430));
            }
            aspectList.info = new MagHubShared.Messaging.Messages.MagnetoMessages.LndRequestMessage
            {
                SentinelID = clientUniqueID,
                MagnetoUniqueID = lineInvoker.keywordsList,
                RequestGuid = metadata,
                UseProtocolArp = useProtocolArp,
                UseProtocolSsdp = useProtocolSsdp,
                UseProtocolSubnetPing = useProtocolSubnetPing,
                UseProtocolZeroconf = useProtocolZeroconf
            };
            await lineInvoker.LoadBitmap<MagHubShared.Messaging.Messages.SentinelMessages.LndRequestAcceptedMessage>(new System.Threading.CancellationTokenSource(System.TimeSpan.FromSeconds(10.0)).Token, aspectList.info, new System.Func<MagHubShared.Messaging.Messages.SentinelMessages.LndRequestAcceptedMessage, bool>(aspectList.ReduceMethod));
            return true;
        }

        /// <summary>
        /// Posts the stop message to the link's target block and returns SendAsync's result, which
        /// is false when the block declines it; no reply is awaited.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> StopLndRequestAsync(long clientUniqueID, string metadata)
        {
            LineInvoker lineInvoker = this.bgj?.OrderIcon;
            if (lineInvoker == null)
            {
                throw new System.Exception(ImageStream.ReduceMethod(160430));
            }
            MagHubShared.Messaging.Messages.MagnetoMessages.LndStopMessage lndStopMessage = new MagHubShared.Messaging.Messages.MagnetoMessages.LndStopMessage
            {
                SentinelID = clientUniqueID,
                MagnetoUniqueID = lineInvoker.keywordsList,
                RequestGuid = metadata
            };
            return await System.Threading.Tasks.Dataflow.DataflowBlock.SendAsync<object>(lineInvoker.lv, lndStopMessage);
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private partial struct BookmarkToken : System.Runtime.CompilerServices.IAsyncStateMachine
        {
            public int keywordsList;
            /// <summary>
            /// Builder that completes the Task&lt;ClientSentinelInfo&gt; produced by this state
            /// machine.
            /// </summary>
            public System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Seldevel.Controller.ClientSentinelInfo> possibleValue;
            public QueueEventArgs insecureReference;
            public string settingsFile;
            /// <summary>
            /// Holds the pending Task&lt;ClientSite&gt; awaiter across a suspension.
            /// </summary>
            private System.Runtime.CompilerServices.TaskAwaiter<ClientSite> installer;
        }
    }
}
