using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using OuiManuf;
using SsdpRadar;
using Seldevel.NetworkDiscovery;
using Zeroconf;

namespace IxdaRex
{
    /// <summary>
    /// Each type parameter needs a parameterless constructor because instances are made with
    /// Activator.CreateInstance; the propStoreEnabled instance is disposed when the name-lookup
    /// task ends.
    /// </summary>
    public class DialogHelper<propStorePosition, names, propStoreEnabled>:IDisposable
        where propStorePosition:NodeCollection, new()
        where names:BookmarkStack, new()
        where propStoreEnabled:AspectStack, new()
    {
        /// <summary>
        /// Each resolver's Name is the protocol tag that its source writes into a record's
        /// DetachResource list, and its DetachControl flag decides whether GenerateWindow starts
        /// that source.
        /// </summary>
        public readonly SolutionResolver firstId;
        public readonly SolutionResolver cancelSet;
        public readonly SolutionResolver idHeader;
        public readonly SolutionResolver pathCollection;
        /// <summary>
        /// Holds all four resolvers; RebuildProject refuses to start unless at least one of them
        /// has DetachControl set.
        /// </summary>
        public readonly SolutionResolver[] acn;
        
        /// <summary>
        /// Receives the error raised when no source is enabled and any unexpected exception
        /// observed by ProcessProject.
        /// </summary>
        public event Action<Exception> DetachControl;
        public event Action<SolutionResolver> OrderSymbol;
        /// <summary>
        /// Raised after both a start and a stop, so handlers read IsRunning to tell which one
        /// happened.
        /// </summary>
        public event Action DisposeResource;
        /// <summary>
        /// Re-raises ControlManager's record events with the change kind, the record and its index
        /// in the table.
        /// </summary>
        public event ProjectEventArgs JoinEmulator;

        private bool isRunning;

        /// <summary>
        /// deviceTable and cancellation exist only while running; DetachResource sets both back to
        /// null.
        /// </summary>
        private ControlManager deviceTable;
        private CancellationTokenSource cancellation;

        public DialogHelper()
        {
            firstId = new SolutionResolver(StringConstants.PROTO_SUBNET_SCAN_NAME,
                StringConstants.PROTO_SUBNET_SCAN_DESC);
            cancelSet = new SolutionResolver(StringConstants.PROTO_MDNS_NAME, StringConstants.PROTO_MDNS_DESC);
            idHeader = new SolutionResolver(StringConstants.PROTO_SSDP_NAME, 
                StringConstants.PROTO_SSDP_DESC);
            pathCollection = new SolutionResolver(StringConstants.PROTO_ARP_NAME, StringConstants.PROTO_ARP_DESC);

            acn = new[] {firstId, cancelSet, idHeader, pathCollection };
            
            // UnregisterToolbar, passed here with the array, subscribes ReducePage to a resolver's
            // OrderSymbol event, which is then re-raised as this class's OrderSymbol.
            ComponentDictionary.OrderSymbol<SolutionResolver>(acn, UnregisterToolbar);
        }
        
        /// <summary>
        /// Entries with either of these addresses are skipped by ProcessIcon only; the other
        /// sources do not filter them.
        /// </summary>
        private static readonly IPAddress firstExcludedAddress = IPAddress.Parse(DialogConverter.DetachControl(5297));
        private static readonly IPAddress secondExcludedAddress = IPAddress.Parse(DialogConverter.DetachControl(5328));

        /// <summary>
        /// Optional; while it is null, ProcessIcon finds no vendor, new records get none and
        /// existing records keep whatever vendor they already have.
        /// </summary>
        private OuiManuf.AddressMatcher macAddressMatcher;
        public AddressMatcher MacAddressMatcher
        {
            get => macAddressMatcher;
            set => macAddressMatcher = value;
        }

        private void ReducePage(SolutionResolver firstId)
        {
            OrderSymbol?.Invoke(firstId);
        }
        
        private void ToggleDialog(WindowManager firstId, QueueType cancelSet, int idHeader)
        {
            JoinEmulator?.Invoke(firstId, cancelSet, idHeader);
        }

        /// <summary>
        /// Calling this while stopped does nothing, because DetachResource returns early when
        /// IsRunning is false.
        /// </summary>
        public void Dispose()
        {
            DetachResource();
        }

        public bool IsRunning
        {
            get => isRunning;
            private set => isRunning = value;
        }

        public void RebuildProject()
        {
            if (IsRunning)
                return;

            // With all four flags false, an error is raised and IsRunning stays false, so a later
            // call can try again.
            if (acn.All(firstId => !firstId.DetachControl))
            {
                DetachControl?.Invoke(new Exception(DialogConverter.DetachControl(5224)));
                return;
            }
            
            // Set before any task starts, so a second RebuildProject call returns at the first
            // check.
            IsRunning = true;

            cancellation = new CancellationTokenSource();
            deviceTable = new ControlManager();
            // Subscribed before GenerateWindow runs so the very first records found already reach
            // JoinEmulator.
            deviceTable.DetachControl += ToggleDialog;

            GenerateWindow(deviceTable, cancellation.Token);
            
            DisposeResource?.Invoke();
        }

        public void DetachResource()
        {
            if (!IsRunning)
                return;
            IsRunning = false;

            // Cancel runs the registered callbacks and can throw if one of them fails; the
            // exception is swallowed so the rest of the stop still happens.
            try {cancellation.Cancel();} catch{}
            cancellation = null;

            // Tasks that are still finishing keep their own reference to this table; after
            // unsubscribing, anything they add no longer reaches JoinEmulator.
            deviceTable.DetachControl -= ToggleDialog;
            deviceTable.DisposeResource();
            deviceTable = null;
            
            DisposeResource?.Invoke();
        }
        
        private void GenerateWindow(ControlManager firstId,
            CancellationToken cancelSet)
        {
            // The name lookup starts whatever the flags are; it only works on records that the
            // other sources create.
            var defTask = SaveTreeNode(firstId,
                cancelSet);
            ProcessProject(defTask);
            
            // Each flag is read once here, so a change made while running takes effect only after
            // a stop and a restart.
            if (this.firstId.DetachControl)
            {
                var dnsSdTask = CopyTreeNode(firstId, cancelSet);
                ProcessProject(dnsSdTask);
            }
            if (this.cancelSet.DetachControl)
            {
                var mDnsTask = ProcessDomain(firstId, cancelSet);
                ProcessProject(mDnsTask);
            }
            if (idHeader.DetachControl)
            {
                var ssdpTask = UncheckDirectory(firstId, cancelSet);
                ProcessProject(ssdpTask);
            }
            if (pathCollection.DetachControl)
            {
                var arpTask = ProcessIcon(firstId, cancelSet);
                ProcessProject(arpTask);
            }
        }
        
        /// <summary>
        /// Shared device table: the list holds records in the order they were added, and the
        /// dictionary maps each address to that record's position.
        /// </summary>
        private class ControlManager
        {
            private List<QueueType> firstId;
            private Dictionary<IPAddress, int> indexByAddress;

            public ControlManager()
            {
                firstId = new List<QueueType>();
                indexByAddress = new Dictionary<IPAddress, int>();
            }

            public event ProjectEventArgs DetachControl;

            public void OrderSymbol(IPAddress firstId, Func<QueueType> cancelSet,
                Func<QueueType, bool> idHeader)
            {
                QueueType result = null;
                int ndx = -1;
                // Existing records are always reported with this kind, so listeners can tell
                // creations (cancelSet) apart from updates.
                WindowManager dialogResult = WindowManager.firstId;

                if (indexByAddress.TryGetValue(firstId, out ndx))
                {
                    result = this.firstId[ndx];
                    // The kind stays firstId whatever the updater returns, and the event below is
                    // still raised for the existing record.
                    if (idHeader?.Invoke(result) ?? false)
                        dialogResult = WindowManager.firstId;
                }
                else
                {
                    // The count is read before Add, so the index stored in the dictionary equals
                    // the record's position in the list.
                    ndx = this.firstId.Count;
                    // A null factory, as the name lookup passes, makes result null, so unknown
                    // addresses are neither added nor reported.
                    result = cancelSet?.Invoke();
                    if (result != null)
                    {
                        dialogResult = WindowManager.cancelSet;
                        this.firstId.Add(result);
                        indexByAddress.Add(firstId, ndx);
                    }
                }

                if (result != null)
                {
                    DetachControl?.Invoke(dialogResult, result, ndx);
                }
            }

            /// <summary>
            /// Both collections are cleared together so no address is left pointing at a missing
            /// list position.
            /// </summary>
            public void DisposeResource()
            {
                indexByAddress.Clear();
                firstId.Clear();
            }
        }
        
        /// <summary>
        /// Source that reads IP/MAC entries from a names instance each round and attaches the MAC
        /// address and vendor to the matching record.
        /// </summary>
        private async Task ProcessIcon(ControlManager firstId,
            CancellationToken cancelSet)
        {
            // Cancelling the token cancels this task, which lets Task.WhenAny end a wait on
            // OutputAvailableAsync, a call that is not given the token.
            var cancelRegistration = new GroupQueue(); 
            cancelRegistration.owner = this;
            cancelRegistration.firstId = new TaskCompletionSource<object>();
            cancelSet.Register(cancelRegistration.DetachControl);
            
            while (!cancelSet.IsCancellationRequested)
            {
                // A new buffer each round, because the previous one was completed and a completed
                // BufferBlock accepts no more items.
                var dataflow = new DeploymentSite();
                dataflow.cancellation = cancelRegistration;
                dataflow.firstId = new BufferBlock<EditorTree>();
                // The producer runs on the thread pool while this loop consumes; any exception it
                // throws is reported through ProcessProject.
                var discoveryTask = Task.Run(dataflow.DetachControl);
                ProcessProject(discoveryTask);

                while (!cancelSet.IsCancellationRequested)
                {
                    // A new pack for each entry keeps the factory and updater delegates passed
                    // below bound to this entry's data.
                    var pack = new AddinSet();
                    pack.source = dataflow;
                    var hasEntryTask = dataflow.firstId.OutputAvailableAsync();
                    var waitTask = await Task.WhenAny(hasEntryTask, dataflow.cancellation.firstId.Task);
                    if (waitTask == dataflow.cancellation.firstId.Task)
                        return;
                    // False means the buffer was completed and is empty, so this round is over.
                    if (!await hasEntryTask)
                        break;
                    
                    pack.firstId = await dataflow.firstId.ReceiveAsync();
                    
                    {
                        var hostIP = pack.firstId.IP;
                        if (!hostIP.Equals(firstExcludedAddress) && !hostIP.Equals(secondExcludedAddress))
                        {
                            // Looked up before OrderSymbol so both the factory and the updater see
                            // the same vendor value.
                            pack.vendorInfo = MacAddressMatcher?.FindInfo(pack.firstId.MacAddress);
                            firstId.OrderSymbol(pack.firstId.IP, pack.DetachControl, pack.OrderSymbol);
                        }
                    }
                    
                }
                
                if(cancelSet.IsCancellationRequested)
                    break;
                
                // The delay is not given the token, so a stop during the pause ends this loop only
                // after the second has passed.
                await Task.Delay(1000);
            }
        }
        
        private sealed class AddinSet
        {
            public EditorTree firstId;
            public OuiManuf.MacVendorInfo vendorInfo;
            public DeploymentSite source;
            
            /// <summary>
            /// Factory for a new record: the address, a one-slot protocol list holding the ARP
            /// resolver's tag, the MAC address and the vendor when one was found.
            /// </summary>
            public QueueType DetachControl()
            {
                var macInfo = new QueueType(firstId.IP);
                macInfo.DetachResource = StreamResolver.DetachControl(1);
                macInfo.DetachResource[0] = source.cancellation.owner.pathCollection.Name;
                macInfo.OrderSymbol = firstId.MacAddress;
                
                if(vendorInfo != null)
                    macInfo.JoinEmulator = vendorInfo;
                
                return macInfo;
            }

            /// <summary>
            /// Updater for an existing record; it returns true if anything changed. Example: a
            /// record first seen by SSDP gains the ARP tag and, with a different or missing MAC,
            /// the new MAC, and the call returns true.
            /// </summary>
            public bool OrderSymbol(QueueType firstId)
            {
                var haveChanged = false;
                if (!firstId.DetachResource.Contains(source.cancellation.owner.pathCollection.Name))
                {
                    firstId.DetachResource = ComponentDictionary.JoinEmulator(firstId.DetachResource, source.cancellation.owner.pathCollection.Name);
                    haveChanged = true;
                }
                    
                if (firstId.OrderSymbol == null || !firstId.OrderSymbol.Equals(this.firstId.MacAddress))
                {
                    firstId.OrderSymbol = this.firstId.MacAddress;
                    haveChanged = true;
                }

                if (vendorInfo != null)
                {
                    // Compared with !=, and only when a vendor was found, so a failed lookup never
                    // clears a stored vendor.
                    if (firstId.JoinEmulator != vendorInfo)
                    {
                        firstId.JoinEmulator = vendorInfo;
                        haveChanged = true;
                    }
                }
                    
                return haveChanged;
            }
        }
        
        /// <summary>
        /// Producer that copies one listing from a fresh names instance into a buffer.
        /// </summary>
        private sealed class DeploymentSite
        {
            public BufferBlock<EditorTree> firstId;
            public GroupQueue cancellation;

            public void DetachControl()
            {
                // A new instance each round; the using declaration disposes the enumerator when
                // the method ends.
                using var enumerator = Activator.CreateInstance<names>().DetachControl().GetEnumerator();
                while(enumerator.MoveNext())
                {
                    var result = enumerator.Current;
                    // The result of Post is ignored; the buffer has no capacity limit and stays
                    // open until Complete below.
                    var _ = firstId.Post(result);
                }
                
                // Completing the buffer makes the consumer's OutputAvailableAsync return false
                // once the buffer is empty, which ends the round.
                firstId.Complete();
            }
        }


        /// <summary>
        /// Connects token cancellation to a task and gives the per-entry helpers access to the
        /// owning instance's resolvers.
        /// </summary>
        private sealed class GroupQueue
        {
            public TaskCompletionSource<object> firstId;
            public DialogHelper<propStorePosition, names, propStoreEnabled> owner;

            public void DetachControl()
            {
                firstId.TrySetCanceled();
            }
        }

        /// <summary>
        /// Observes a started task without blocking the caller; cancellation, disposal and socket
        /// errors are dropped as part of normal stopping or network trouble, and any other
        /// exception is raised through DetachControl.
        /// </summary>
        private async void ProcessProject(Task firstId)
        {
            try
            {
                await firstId;
            }
            catch (OperationCanceledException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Net.Sockets.SocketException)
            {
            }
            catch (Exception ex)
            {
                DetachControl?.Invoke(ex);
            }
        }

        /// <summary>
        /// Besides the cancellation task it keeps the token, which ToolboxDesigner checks before
        /// posting more work.
        /// </summary>
        private sealed class DeviceResolver
        {
            public TaskCompletionSource<object> firstId;
            public CancellationToken token;

            public void DetachControl()
            {
                var __ = firstId.TrySetCanceled();
            }
        }

        private sealed class MenuSite
        {
            public propStoreEnabled firstId;
            public DeviceResolver cancellation;

            /// <summary>
            /// The transform step of the lookup block: it resolves a host name for the record's IP
            /// address and pairs it with the record. Up to 50 of these calls can run at once.
            /// </summary>
            public Tuple<QueueType, string> DetachControl(QueueType firstId)
            {
                var hostName = this.firstId.OrderSymbol(firstId.IP);
                return Tuple.Create(firstId, hostName);
            }
        }

        private sealed class ToolboxDesigner
        {
            public TransformBlock<QueueType, Tuple<QueueType, string>> firstId;
            public MenuSite lookup;

            public void DetachControl(WindowManager firstId, QueueType cancelSet, int idHeader)
            {
                // Only newly created records are queued; updates, including those this lookup
                // itself makes, arrive with kind firstId, so a resolved name never causes another
                // lookup.
                if (firstId == WindowManager.cancelSet)
                {
                    if (!lookup.cancellation.token.IsCancellationRequested)
                    {
                        var _ = this.firstId.Post(cancelSet);
                    }
                }
            }
        }

        private sealed class ConfigManager
        {
            public string firstId;

            /// <summary>
            /// Updater used with a resolved name: the record's name is replaced only when
            /// PluginManager.DetachControl accepts the old and new values, and the return value
            /// reports whether it was.
            /// </summary>
            public bool DetachControl(QueueType firstId)
            {
                if (PluginManager.DetachControl(firstId.SaveTreeNode, this.firstId))
                {
                    firstId.SaveTreeNode = this.firstId;
                    return true;
                }

                return false;
            }
        }
        
        /// <summary>
        /// Name-lookup task: records created by any source are pushed through a parallel transform
        /// block, and each non-empty resolved name is written back through ControlManager.
        /// </summary>
        private async Task SaveTreeNode(ControlManager firstId,
            CancellationToken cancelSet)
        {
            var cancelRegistration = new DeviceResolver();
            cancelRegistration.token = cancelSet;
            cancelRegistration.firstId = new TaskCompletionSource<object>();
            cancelRegistration.token.Register(cancelRegistration.DetachControl);

            var nameLookup = new MenuSite();
            nameLookup.cancellation = cancelRegistration;
            nameLookup.firstId = Activator.CreateInstance<propStoreEnabled>();
            try
            {
                var lookupQueue = new ToolboxDesigner();
                lookupQueue.lookup = nameLookup;
                // Up to 50 lookups run at once and EnsureOrdered false lets results come out as
                // they finish; the token cancels the block when the scan stops.
                lookupQueue.firstId = new TransformBlock<QueueType, Tuple<QueueType, string>>(
                    nameLookup.DetachControl,
                    new ExecutionDataflowBlockOptions
                    {
                        MaxDegreeOfParallelism = 50,
                        CancellationToken = cancelRegistration.token,
                        EnsureOrdered = false
                    });
                // The handler is kept in a local so the same delegate can be removed after the
                // loop.
                ProjectEventArgs addedHandler = lookupQueue.DetachControl;
                firstId.DetachControl += addedHandler;

                while (!cancelRegistration.token.IsCancellationRequested)
                {
                    var nameUpdate = new ConfigManager();
                    var hasEntryTask = lookupQueue.firstId.OutputAvailableAsync();
                    var waitTask = await Task.WhenAny(hasEntryTask, cancelRegistration.firstId.Task);
                    if (waitTask == cancelRegistration.firstId.Task)
                        return;
                    if (!await hasEntryTask)
                        break;

                    // The synchronous Receive returns at once because OutputAvailableAsync has
                    // just reported an item, and this loop is the only consumer.
                    var entry = lookupQueue.firstId.Receive();
                    var device = entry.Item1;
                    nameUpdate.firstId = entry.Item2;
                    // A null factory means the name is applied only if the address is already in
                    // the table.
                    if (!string.IsNullOrEmpty(nameUpdate.firstId))
                        firstId.OrderSymbol(device.IP, null, nameUpdate.DetachControl);
                }

                firstId.DetachControl -= addedHandler;
            }
            finally
            {
                // Runs on every exit path, including the early return on cancellation.
                if (nameLookup.firstId != null)
                    nameLookup.firstId.Dispose();
            }
        }

        /// <summary>
        /// Scan source: reply addresses found by the propStorePosition-based scan are added or
        /// updated together with their latency.
        /// </summary>
        private async Task CopyTreeNode(ControlManager firstId,
            CancellationToken cancelSet)
        {
            var completedTask = new SolutionQueue();
            completedTask.owner = this;
            completedTask.firstId = new TaskCompletionSource<object>();
            cancelSet.Register(completedTask.DetachControl);
            
            while (!cancelSet.IsCancellationRequested)
            {
                // A new source each round; the inner loop ends once this source completes and is
                // empty.
                var dataflow = SymbolManager.DetachControl<propStorePosition>(cancelSet);
                while (!cancelSet.IsCancellationRequested)
                {
                    var pack = new PcitureSite();
                    pack.cancellation = completedTask;
                    var hasEntryTask = dataflow.OutputAvailableAsync();
                    var waitTask = await Task.WhenAny(hasEntryTask, completedTask.firstId.Task);
                    if (waitTask == completedTask.firstId.Task)
                        return;
                    if (!await hasEntryTask)
                        break;
                    
                    pack.firstId = await dataflow.ReceiveAsync();

                    // Entries whose DetachControl flag is set are skipped and create no record.
                    if(pack.firstId.DetachControl)
                        continue;
                    
                    // The latency is passed in milliseconds to ActivityStream.DetachControl with
                    // argument 2, and the result is stored as a float.
                    pack.latency = (float)ActivityStream.DetachControl(pack.firstId.Latency.TotalMilliseconds, 2);
                    firstId.OrderSymbol(pack.firstId.ReplyAddress, pack.DetachControl, pack.OrderSymbol);

                }
                
                if(cancelSet.IsCancellationRequested)
                    break;
                
                await Task.Delay(1000);
            }

        }

        private sealed class SolutionQueue
        {
            public TaskCompletionSource<object> firstId;
            public DialogHelper<propStorePosition, names, propStoreEnabled> owner;

            public void DetachControl()
            {
                var __ = firstId.TrySetCanceled();
            }
        }
        
        /// <summary>
        /// Per-entry helper for the scan source that carries the reply and its latency into the
        /// factory and the updater.
        /// </summary>
        private sealed class PcitureSite
        {
            public DiskDictionary firstId;
            public float latency;
            public SolutionQueue cancellation;
            
            public QueueType DetachControl()
            {
                var returnValue = new QueueType(firstId.ReplyAddress);
                returnValue.ToggleDialog = latency;
                returnValue.DetachResource = StreamResolver.DetachControl(1);
                returnValue.DetachResource[0] = cancellation.owner.firstId.Name;

                return returnValue;
            }

            /// <summary>
            /// Always returns true, because the latency is overwritten on every reply even when the
            /// value is the same.
            /// </summary>
            public bool OrderSymbol(QueueType firstId)
            {
                var protocolTag = cancellation.owner.firstId.Name;
                if (!firstId.DetachResource.Contains(protocolTag))
                {
                    firstId.DetachResource = ComponentDictionary.JoinEmulator(firstId.DetachResource, protocolTag);
                }
                
                firstId.ToggleDialog = latency;
                
                return true;
            }
        }

        /// <summary>
        /// mDNS source: each round browses for service types, resolves hosts for all of them and
        /// merges each host into the table.
        /// </summary>
        private async Task ProcessDomain(ControlManager firstId,
            CancellationToken cancelSet)
        {
            var cancelRegistration = new PartitionContext();
            cancelRegistration.owner = this;
            cancelRegistration.firstId = new TaskCompletionSource<object>();
            cancelSet.Register(cancelRegistration.DetachControl);

            while (!cancelSet.IsCancellationRequested)
            {
                try
                {
                    var dataflow = new ActivityType();
                    dataflow.cancellation = cancelRegistration;
                    dataflow.firstId = new BufferBlock<IZeroconfHost>();

                    {
                        // Arguments: a 500 ms scan time, 1 retry, a 2000 ms retry delay, no
                        // callback, and the token.
                        var getBrowDomainTask =
                            ZeroconfResolver.BrowseDomainsAsync(
                                TimeSpan.FromMilliseconds(500), 1, 2000, null, cancelSet);
                        // Watched only for error reporting; the await below reads the same task's
                        // result.
                        ProcessProject(getBrowDomainTask);

                        var completionTask = await Task.WhenAny(getBrowDomainTask, dataflow.cancellation.firstId.Task);
                        if (completionTask == dataflow.cancellation.firstId.Task)
                            return;

                        var browseDomainRes = await getBrowDomainTask;

                        // Only the service types, the lookup's keys, are kept and passed to
                        // ResolveAsync as the list to resolve.
                        var protocolList = browseDomainRes
                            .Select(x => x.Key).ToList();

                        var getResolveTask = ZeroconfResolver
                            .ResolveAsync(protocolList,
                                TimeSpan.FromSeconds(2), 1, 2000, dataflow.DetachControl, cancelSet);
                        ProcessProject(getResolveTask);

                        // ContinueWith runs whatever the outcome of the resolve task, so the
                        // buffer is always completed and the inner loop can end the round.
                        var continuationTask = getResolveTask.ContinueWith(dataflow.OrderSymbol);
                        ProcessProject(continuationTask);
                    }
                    
                    while (!cancelSet.IsCancellationRequested)
                    {
                        var zConf = new FileContext();
                        zConf.source = dataflow;

                        var hasEntryTask = dataflow.firstId.OutputAvailableAsync();
                        var waitTask = await Task.WhenAny(hasEntryTask, dataflow.cancellation.firstId.Task);
                        if (waitTask == dataflow.cancellation.firstId.Task)
                            return;
                        if (!await hasEntryTask)
                            break;

                        zConf.host = await dataflow.firstId.ReceiveAsync();

                        {
                            zConf.firstId = IPAddress.Parse(zConf.host.IPAddress);
                            firstId.OrderSymbol(zConf.firstId, zConf.DetachControl, zConf.OrderSymbol);
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (System.Net.Sockets.SocketException)
                {
                }
                
                if(cancelSet.IsCancellationRequested)
                    break;

                await Task.Delay(1000);
            }
        }


        private sealed class PartitionContext
        {
            public TaskCompletionSource<object> firstId;
            public DialogHelper<propStorePosition, names, propStoreEnabled> owner;

            public void DetachControl()
            {
                firstId.TrySetCanceled();
            }
        }
        private sealed class ActivityType
        {
            public BufferBlock<IZeroconfHost> firstId;
            public PartitionContext cancellation;


            /// <summary>
            /// Callback from ResolveAsync; each host is queued for the consumer loop.
            /// </summary>
            public void DetachControl(IZeroconfHost firstId)
            {
                var _ = this.firstId.Post(firstId);
            }

            /// <summary>
            /// The resolve result is ignored; completing the buffer is the only effect.
            /// </summary>
            public void OrderSymbol(Task<IReadOnlyList<IZeroconfHost>> firstId)
            {
                this.firstId.Complete();
            }
        }
        
        private sealed class FileContext
        {
            public IPAddress firstId;
            public IZeroconfHost host;
            public ActivityType source;

            /// <summary>
            /// Factory for a new record tagged with the mDNS resolver's name, whose ProcessIcon
            /// list starts with the host's DisplayName.
            /// </summary>
            public QueueType DetachControl()
            {
                var macInfo = new QueueType(firstId);
                macInfo.DetachResource = StreamResolver.DetachControl(1);
                macInfo.DetachResource[0] = source.cancellation.owner.cancelSet.Name;
                
                macInfo.ProcessIcon = StreamResolver.DetachControl(1);
                macInfo.ProcessIcon[0] = host.DisplayName;

                return macInfo;
            }

            /// <summary>
            /// Adds the mDNS tag and the DisplayName only when they are missing. Example: a record
            /// with ProcessIcon ["printer"] that gets DisplayName "printer" again stays the same,
            /// and the call returns false.
            /// </summary>
            public bool OrderSymbol(QueueType firstId)
            {
                var haveChanged = false;
                if (!firstId.DetachResource.Contains(source.cancellation.owner.cancelSet.Name))
                {
                    firstId.DetachResource = ComponentDictionary.JoinEmulator(firstId.DetachResource, source.cancellation.owner.cancelSet.Name);
                    haveChanged = true;
                }
                
                // ProcessIcon is null for records created by sources that never set it, such as
                // the scan and ARP sources, so a list is started here before anything is appended.
                if (firstId.ProcessIcon == null)
                {
                    firstId.ProcessIcon = StreamResolver.DetachControl(1);
                    firstId.ProcessIcon[0] = host.DisplayName;
                    haveChanged = true;
                }
                else if(!firstId.ProcessIcon.Contains(host.DisplayName))
                {
                    firstId.ProcessIcon = ComponentDictionary.JoinEmulator(firstId.ProcessIcon, host.DisplayName);
                    haveChanged = true;
                }
                
                return haveChanged;
            }
        }
        
        /// <summary>
        /// SSDP source: each round streams devices from FinderService and merges each one under its
        /// RemoteEndPoint address.
        /// </summary>
        private async Task UncheckDirectory(ControlManager firstId,
            CancellationToken cancelSet)
        {
            var cancelRegistration = new GroupService();
            cancelRegistration.owner = this;
            cancelRegistration.firstId = new TaskCompletionSource<object>();
            cancelSet.Register(cancelRegistration.DetachControl);

            while (!cancelSet.IsCancellationRequested)
            {
                var protocol = FinderService.StreamDevices(5, TimeSpan.FromMilliseconds(1000), 
                    TimeSpan.FromMilliseconds(6500), cancelSet);
                while (!cancelSet.IsCancellationRequested)
                {
                    var ssdpDevice = new ProjectInfo();
                    ssdpDevice.cancellation = cancelRegistration;
                    var hasEntryTask = protocol.OutputAvailableAsync();
                    var waitTask = await Task.WhenAny(hasEntryTask, cancelRegistration.firstId.Task);
                    if (waitTask == cancelRegistration.firstId.Task)
                        return;
                    if (!await hasEntryTask)
                        break;
                    
                    ssdpDevice.firstId = await protocol.ReceiveAsync();
                    
                    {
                        // Falls back to the Server value when the device info or its FriendlyName
                        // is null.
                        ssdpDevice.deviceName = ssdpDevice.firstId.Info?.FriendlyName ?? 
                                         ssdpDevice.firstId.Server;
                        firstId.OrderSymbol(ssdpDevice.firstId.RemoteEndPoint, ssdpDevice.DetachControl,
                            ssdpDevice.OrderSymbol);
                    }

                }

                if(cancelSet.IsCancellationRequested)
                    break;

                await Task.Delay(1000);
            }
        }

        
        private sealed class ProjectInfo
        {
            public SsdpDevice firstId;
            public string deviceName;
            public GroupService cancellation;

            /// <summary>
            /// Factory for a new record tagged with the SSDP resolver's name, whose ProcessIcon
            /// list starts with the device name.
            /// </summary>
            public QueueType DetachControl()
            {
                var device = new QueueType(firstId.RemoteEndPoint);
                device.DetachResource = StreamResolver.DetachControl(1);
                device.DetachResource[0] = cancellation.owner.idHeader.Name;
                
                device.ProcessIcon = StreamResolver.DetachControl(1);
                device.ProcessIcon[0] = deviceName;
                
                return device;
            }

            /// <summary>
            /// Same merge rules as FileContext.OrderSymbol, using the SSDP tag and the device name;
            /// returns whether the record changed.
            /// </summary>
            public bool OrderSymbol(QueueType firstId)
            {
                var haveChanged = false;
                var protocolTag = cancellation.owner.idHeader.Name;
                if (!firstId.DetachResource.Contains(protocolTag))
                {
                    firstId.DetachResource = ComponentDictionary.JoinEmulator(firstId.DetachResource, protocolTag);
                    haveChanged = true;
                }
                
                if (firstId.ProcessIcon == null)
                {
                    firstId.ProcessIcon = StreamResolver.DetachControl(1);
                    firstId.ProcessIcon[0] = deviceName;
                    haveChanged = true;
                }
                else if(!firstId.ProcessIcon.Contains(deviceName))
                {
                    firstId.ProcessIcon = ComponentDictionary.JoinEmulator(firstId.ProcessIcon, deviceName);
                    haveChanged = true;
                }

                return haveChanged;
            }
        }

        private sealed class GroupService
        {
            public TaskCompletionSource<object> firstId;
            public DialogHelper<propStorePosition, names, propStoreEnabled> owner;

            public void DetachControl()
            {
                var __ = firstId.TrySetCanceled();
            }
        }
        
        /// <summary>
        /// Run for each resolver at construction, so every resolver's OrderSymbol notification
        /// comes out of this class's OrderSymbol event.
        /// </summary>
        private void UnregisterToolbar(SolutionResolver firstId)
        {
            firstId.OrderSymbol += ReducePage;
        }
    }
}
