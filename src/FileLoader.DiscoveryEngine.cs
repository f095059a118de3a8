/*
 * Discovers devices on the network and feeds each one into a ResourceService, keyed by IP address.
 * Each of five public async loops (ARP table, host-name lookup, SSDP, mDNS and subnet scan) drains
 * a Dataflow buffer, wraps each item in a small helper object, and passes that object's Create and
 * Update methods to service.CopyPciture. A loop exits as soon as its cancellation
 * TaskCompletionSource wins a Task.WhenAny race. The non-name loops otherwise wait one second
 * after their source completes and start a new round. CopyPciture loads the MAC vendor matcher
 * into a static task shared by every FileLoader; until it finishes, the ARP loop tags entries with
 * a vendor built from an empty organization.
 */
using MacAddressVendorLookup;
using SsdpRadar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Seldevel.NetworkDiscovery;
using Zeroconf;

namespace IxdaRex
{
    /// <summary>
    /// Holds the three providers given at construction and the vendor matcher; every discovery
    /// method takes the target ResourceService and a token as arguments instead of storing them.
    /// </summary>
    public class FileLoader
    {
        /// <summary>
        /// Static, so the vendor table is loaded once per process and every instance awaits the
        /// same task.
        /// </summary>
        private static TaskCompletionSource<AddressMatcher> matcherSource;

        /// <summary>
        /// Stays null until CopyPciture completes; the ARP loop reads it through the
        /// null-conditional operator each time it handles an entry.
        /// </summary>
        private AddressMatcher macAddressMatcher;

        /// <summary>
        /// Receives exceptions from CopyPciture, and from ReportException for anything that is not
        /// a cancellation, disposal or socket error; a null value means exceptions are dropped.
        /// </summary>
        public Action<Exception> rc;

        private Func<ProjectInfo> projectInfoProvider;

        /// <summary>
        /// Called again on every ARP round, so each round reads a fresh table from whatever the
        /// provider returns.
        /// </summary>
        private Func<ContextQueue> arpSourceProvider;

        /// <summary>
        /// Called once per ClearBookmark run; the returned manager is disposed when that run ends.
        /// </summary>
        private Func<PluginManager> pluginManagerProvider;

        /// <summary>
        /// Exposes the shared load task; matcherSource is assigned only inside CopyPciture, so this
        /// must not be read before CopyPciture has run at least once.
        /// </summary>
        public Task<AddressMatcher> ClearTextFile
        {
            get
            {
                return matcherSource.Task;
            }
        }

        public AddressMatcher MacAddressMatcher
        {
            get
            {
                return macAddressMatcher;
            }
            set
            {
                macAddressMatcher = value;
            }
        }

        /// <summary>
        /// Entries with this address, or with secondExcludedAddress, are skipped by the ARP loop
        /// before any vendor lookup or service update.
        /// </summary>
        private static readonly IPAddress excludedAddress = IPAddress.Parse(StoreTree.ClearTextFile(8537));

        private static readonly IPAddress secondExcludedAddress = IPAddress.Parse(StoreTree.ClearTextFile(8568));

        public FileLoader(Func<ProjectInfo> projectInfoProvider, Func<ContextQueue> arpSourceProvider, Func<PluginManager> pluginManagerProvider)
        {
            this.projectInfoProvider = projectInfoProvider;
            this.arpSourceProvider = arpSourceProvider;
            this.pluginManagerProvider = pluginManagerProvider;
        }

        /// <summary>
        /// Being async void, callers cannot await it; they can wait on ClearTextFile instead, and
        /// failures reach the caller only through rc.
        /// </summary>
        public async void CopyPciture()
        {
            try
            {
                // Only the first call creates the source and reads the vendor resource; later
                // calls skip straight to awaiting the same task.
                if (matcherSource == null)
                {
                    matcherSource = new TaskCompletionSource<AddressMatcher>();
                    // The reader is initialised from the whole resource stream before the matcher
                    // is built, so the stream can be disposed once TrySetResult has run.
                    MacVendorBinaryReader reader = new MacVendorBinaryReader();
                    using (MemoryStream stream = await ManufBinResource.GetStream())
                    {
                        await reader.Init(stream);
                        matcherSource.TrySetResult(new AddressMatcher(reader));
                    }
                }
                // Every call, first or later, copies the shared result into this instance's
                // MacAddressMatcher.
                MacAddressMatcher = await matcherSource.Task;
            }
            catch (Exception exception)
            {
                // Any failure in reading or initialising the resource ends up here instead of
                // escaping the async void method.
                this.rc?.Invoke(exception);
            }
        }

        /// <summary>
        /// Filters background-task exceptions: OperationCanceledException (and
        /// TaskCanceledException, which derives from it), ObjectDisposedException and
        /// SocketException are dropped as normal shutdown or network noise.
        /// </summary>
        private void ReportException(Exception error)
        {
            Exception e = error;
            // A null error skips the filters, so rc is invoked with null.
            if (e != null)
            {
                OperationCanceledException exception = e as OperationCanceledException;
                if (exception != null)
                {
                    return;
                }
                ObjectDisposedException exception2 = e as ObjectDisposedException;
                if (exception2 != null)
                {
                    return;
                }
                SocketException exception3 = e as SocketException;
                if (exception3 != null)
                {
                    return;
                }
            }
            this.rc?.Invoke(error);
        }

        /// <summary>
        /// Bridges the caller's CancellationToken to a task that the ARP loop can race with
        /// Task.WhenAny; owner lets ArpReader reach the provider.
        /// </summary>
        private sealed class ArpCancellation
        {
            public TaskCompletionSource<object> completion;

            public FileLoader owner;

            internal void Cancel()
            {
                // TrySetCanceled does not throw if the task has already completed, so a repeated
                // cancel callback is harmless.
                completion.TrySetCanceled();
            }
        }

        private sealed class ArpReader
        {
            public BufferBlock<MemoryAttribute> buffer;

            public ArpCancellation cancellation;

            /// <summary>
            /// Runs on the thread pool. It posts every entry from the current ARP source into the
            /// buffer, then completes the buffer so the consumer's OutputAvailableAsync returns
            /// false and the round ends.
            /// </summary>
            internal void Fill()
            {
                using (IEnumerator<MemoryAttribute> enumerator = cancellation.owner.arpSourceProvider().ClearTextFile().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        MemoryAttribute entry = enumerator.Current;
                        // An unbounded BufferBlock accepts each post, so the reader never waits
                        // for the consumer.
                        DataflowBlock.Post(buffer, entry);
                    }
                }
                buffer.Complete();
            }
        }

        /// <summary>
        /// Carries one ARP entry and its vendor string to the service's create and update
        /// callbacks.
        /// </summary>
        private sealed class ArpEntryUpdate
        {
            public MemoryAttribute entry;

            public string vendor;

            /// <summary>
            /// Builds a new record tagged only with the ARP protocol name, holding this entry's MAC
            /// address and vendor.
            /// </summary>
            internal DiskToken Create()
            {
                DiskToken result = new DiskToken(entry.IP)
                {
                    SavePlugin = new string[1]
                    {
                        Seldevel.NetworkDiscovery.StringConstants.PROTO_ARP_NAME
                    },
                    CopyPciture = entry.MacAddress,
                    IncreaseTextFile = vendor
                };
                return result;
            }

            /// <summary>
            /// Returns true when at least one field changed. For example, a record already tagged
            /// ARP with the same MAC but a different vendor gets only its vendor replaced and
            /// returns true.
            /// </summary>
            internal bool Update(DiskToken item)
            {
                bool result = false;
                // The ARP tag is added only when missing, so repeated rounds do not grow the
                // protocol list.
                if (!item.SavePlugin.Contains(Seldevel.NetworkDiscovery.StringConstants.PROTO_ARP_NAME))
                {
                    item.SavePlugin = MenuItemEventArgs.IncreaseTextFile(item.SavePlugin, Seldevel.NetworkDiscovery.StringConstants.PROTO_ARP_NAME);
                    result = true;
                }
                // A null MAC on the record counts as different and is overwritten.
                if (item.CopyPciture == null || !item.CopyPciture.Equals(this.entry.MacAddress))
                {
                    item.CopyPciture = this.entry.MacAddress;
                    result = true;
                }
                if (item.IncreaseTextFile != vendor)
                {
                    item.IncreaseTextFile = vendor;
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Re-reads the ARP table in rounds: each round drains one buffer filled by ArpReader, then
        /// pauses one second before the next.
        /// </summary>
        public async Task IncreaseTextFile(ResourceService service, CancellationToken cancellationToken)
        {
            ArpCancellation cancellation = new ArpCancellation
            {
                owner = this,
                completion = new TaskCompletionSource<object>()
            };
            // The registration completes cancellation.completion, which lets the awaits below end
            // even while waiting for a buffer that may never produce more data.
            CancellationTokenRegistration registration = cancellationToken.Register(cancellation.Cancel);
            while (!cancellationToken.IsCancellationRequested)
            {
                ArpReader reader = new ArpReader
                {
                    cancellation = cancellation,
                    buffer = new BufferBlock<MemoryAttribute>()
                };
                // Fill is started without awaiting; its task is passed to PageInfo.PrintBitmap
                // together with ReportException.
                PageInfo.PrintBitmap(Task.Run(new Action(reader.Fill)), new Action<Exception>(ReportException));
                while (!cancellationToken.IsCancellationRequested)
                {
                    ArpEntryUpdate update = new ArpEntryUpdate();
                    // OutputAvailableAsync is called without a token, so it observes cancellation
                    // only through the completion race on the next line.
                    Task<bool> available = DataflowBlock.OutputAvailableAsync(reader.buffer);
                    Task[] tasks = new Task[]
                    {
                        available,
                        reader.cancellation.completion.Task
                    };
                    // Cancellation wins the race, and the method returns immediately, without the
                    // delay and without a final token check.
                    if (await Task.WhenAny(tasks) == reader.cancellation.completion.Task)
                    {
                        return;
                    }
                    // False means the buffer is complete and empty, so this round is over.
                    if (!await available)
                    {
                        break;
                    }
                    update.entry = await DataflowBlock.ReceiveAsync(reader.buffer);
                    if (!update.entry.IP.Equals(excludedAddress))
                    {
                        if (!update.entry.IP.Equals(secondExcludedAddress))
                        {
                            // With no matcher loaded yet, or no match for this MAC, the
                            // organization falls back to an empty string before being passed to
                            // ProjectLayout.ClearTextFile.
                            update.vendor = ProjectLayout.ClearTextFile(this.MacAddressMatcher?.FindInfo(update.entry.MacAddress)?.Organization ?? string.Empty);
                            // The helper's Create and Update are handed to the service with the
                            // entry's IP; a fresh ArpEntryUpdate per entry keeps each callback
                            // bound to its own data.
                            service.CopyPciture(update.entry.IP, update.Create, update.Update, 0L);
                        }
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                // Pause between rounds; the token is checked again afterwards because Task.Delay
                // here is not tied to it.
                await Task.Delay(1000);
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Same bridge as the ARP one, but it also carries the token that the pipeline uses to stop
        /// accepting new items.
        /// </summary>
        private sealed class LookupCancellation
        {
            public TaskCompletionSource<object> completion;

            public CancellationToken token;

            internal void Cancel()
            {
                completion.TrySetCanceled();
            }
        }

        private sealed class NameLookup
        {
            public PluginManager pluginManager;

            public LookupCancellation cancellation;

            /// <summary>
            /// Runs inside the TransformBlock, up to 50 at a time, so the plugin manager's
            /// ClearTextFile is called concurrently for different items.
            /// </summary>
            internal Tuple<DiskToken, string> Resolve(DiskToken item)
            {
                string name = this.pluginManager.ClearTextFile(item.IP);
                return Tuple.Create(item, name);
            }
        }

        private sealed class NameLookupPipeline
        {
            public TransformBlock<DiskToken, Tuple<DiskToken, string>> block;

            public NameLookup lookup;

            /// <summary>
            /// Subscribed to the service's change event; only changes of type
            /// DirectorySerializer.handlerInitialized are queued for name lookup, and none once the
            /// token is canceled.
            /// </summary>
            internal void OnItemChanged(DockingPaneResolver change)
            {
                if (change.Type == DirectorySerializer.handlerInitialized && !lookup.cancellation.token.IsCancellationRequested)
                {
                    DataflowBlock.Post(this.block, change.Item);
                }
            }
        }

        private sealed class NameUpdate
        {
            public string name;

            /// <summary>
            /// Returns true only when the stored name differs, so an unchanged lookup result
            /// reports no change.
            /// </summary>
            internal bool Update(DiskToken item)
            {
                if (item.RebuildMenuItem != this.name)
                {
                    item.RebuildMenuItem = this.name;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Looks up a name for each record the service reports through its ClearTextFile event and
        /// writes any non-empty result back. Unlike the other loops it has no outer round: the
        /// pipeline is built once and the loop runs until cancellation or block completion.
        /// </summary>
        public async Task ClearBookmark(ResourceService service, CancellationToken cancellationToken)
        {
            LookupCancellation cancellation = new LookupCancellation
            {
                token = cancellationToken,
                completion = new TaskCompletionSource<object>()
            };
            // Registered on cancellation.token, which is the same caller token.
            CancellationTokenRegistration registration = cancellation.token.Register(cancellation.Cancel);
            NameLookup lookup = new NameLookup
            {
                cancellation = cancellation,
                pluginManager = pluginManagerProvider()
            };
            try
            {
                // EnsureOrdered is false, so results come out as soon as each lookup finishes, not
                // in posting order. Cancelling the token makes the block complete, which ends the
                // loop below through OutputAvailableAsync.
                NameLookupPipeline pipeline = new NameLookupPipeline
                {
                    lookup = lookup,
                    block = new TransformBlock<DiskToken, Tuple<DiskToken, string>>(lookup.Resolve, new ExecutionDataflowBlockOptions
                    {
                        MaxDegreeOfParallelism = 50,
                        CancellationToken = lookup.cancellation.token,
                        EnsureOrdered = false
                    })
                };
                // The handler is added before the receive loop starts, so changes raised from here
                // on are queued.
                MenuItemCollection handler = new MenuItemCollection(pipeline.OnItemChanged);
                service.ClearTextFile += handler;
                while (!cancellationToken.IsCancellationRequested)
                {
                    NameUpdate update = new NameUpdate();
                    Task<bool> available = DataflowBlock.OutputAvailableAsync(pipeline.block);
                    Task[] tasks = new Task[]
                    {
                        available,
                        pipeline.lookup.cancellation.completion.Task
                    };
                    if (await Task.WhenAny(tasks) == pipeline.lookup.cancellation.completion.Task)
                    {
                        return;
                    }
                    if (!await available)
                    {
                        break;
                    }
                    // The synchronous Receive does not block here, because OutputAvailableAsync
                    // has just reported an item.
                    Tuple<DiskToken, string> tuple = DataflowBlock.Receive(pipeline.block);
                    DiskToken item = tuple.Item1;
                    update.name = tuple.Item2;
                    // Empty or null names are dropped, so an existing name is never cleared by a
                    // failed lookup.
                    if (!string.IsNullOrEmpty(update.name))
                    {
                        // No create callback is passed; only the update delegate is supplied for
                        // the item's IP.
                        service.CopyPciture(item.IP, null, update.Update, 0L);
                    }
                }
                // Reached only when the block completes; the early return on cancellation leaves
                // this line unrun.
                service.ClearTextFile -= handler;
            }
            finally
            {
                // The finally block disposes the manager on every exit path, including the early
                // return, and skips a null manager.
                if (lookup.pluginManager != null)
                {
                    lookup.pluginManager.Dispose();
                }
            }
        }

        /// <summary>
        /// Bridge from the caller's token to a task raced against SSDP buffer output.
        /// </summary>
        private sealed class SsdpCancellation
        {
            public TaskCompletionSource<object> completion;

            internal void Cancel()
            {
                completion.TrySetCanceled();
            }
        }

        /// <summary>
        /// Holds one SSDP reply and the name chosen for it.
        /// </summary>
        private sealed class SsdpDeviceUpdate
        {
            public SsdpDevice device;

            public string name;

            /// <summary>
            /// Builds a record keyed by the reply's remote endpoint, tagged only with the SSDP
            /// protocol and holding the single name.
            /// </summary>
            internal DiskToken Create()
            {
                DiskToken result = new DiskToken(device.RemoteEndPoint);
                result.SavePlugin = new string[1]
                {
                    Seldevel.NetworkDiscovery.StringConstants.PROTO_SSDP_NAME
                };
                result.ViewResource = new string[1]
                {
                    name
                };
                return result;
            }

            /// <summary>
            /// Adds the SSDP tag if missing and adds the name if not already present. For example,
            /// ViewResource ["tv"] with name "tv" is left as it is, and the method returns false if
            /// the tag was already there.
            /// </summary>
            internal bool Update(DiskToken item)
            {
                bool result = false;
                if (!item.SavePlugin.Contains(Seldevel.NetworkDiscovery.StringConstants.PROTO_SSDP_NAME))
                {
                    item.SavePlugin = MenuItemEventArgs.IncreaseTextFile(item.SavePlugin, Seldevel.NetworkDiscovery.StringConstants.PROTO_SSDP_NAME);
                    result = true;
                }
                // A null name list is replaced by a one-element list instead of being passed to
                // MenuItemEventArgs.IncreaseTextFile.
                if (item.ViewResource == null)
                {
                    DiskToken target = item;
                    string[] names = new string[1]
                    {
                        name
                    };
                    target.ViewResource = names;
                    result = true;
                }
                else if (!item.ViewResource.Contains(name))
                {
                    item.ViewResource = MenuItemEventArgs.IncreaseTextFile(item.ViewResource, name);
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Runs SSDP discovery in rounds. Each round takes a buffer of devices from
        /// FinderService.StreamDevices and drains it, then pauses one second.
        /// </summary>
        public async Task BatchBuildPage(ResourceService service, CancellationToken cancellationToken)
        {
            SsdpCancellation cancellation = new SsdpCancellation
            {
                completion = new TaskCompletionSource<object>()
            };
            CancellationTokenRegistration registration = cancellationToken.Register(cancellation.Cancel);
            while (!cancellationToken.IsCancellationRequested)
            {
                // These three values are passed unchanged to StreamDevices: a count of 5, a 1000
                // ms per-item timeout and a 6500 ms aggregation period.
                int maxRequested = 5;
                TimeSpan itemTimeout = TimeSpan.FromMilliseconds(1000.0);
                TimeSpan aggregationPeriod = TimeSpan.FromMilliseconds(6500.0);
                // The token is also passed to StreamDevices; the race below still returns at once
                // on cancellation, whatever the stream does.
                BufferBlock<SsdpDevice> devices = FinderService.StreamDevices(maxRequested, itemTimeout, aggregationPeriod, cancellationToken);
                while (!cancellationToken.IsCancellationRequested)
                {
                    SsdpDeviceUpdate update = new SsdpDeviceUpdate();
                    Task<bool> available = DataflowBlock.OutputAvailableAsync(devices);
                    Task[] tasks = new Task[]
                    {
                        available,
                        cancellation.completion.Task
                    };
                    // Cancellation returns directly, skipping the pause and the remaining buffer
                    // contents.
                    if (await Task.WhenAny(tasks) == cancellation.completion.Task)
                    {
                        return;
                    }
                    if (!await available)
                    {
                        break;
                    }
                    update.device = await DataflowBlock.ReceiveAsync(devices);
                    // The friendly name from the device description is preferred. If Info or its
                    // FriendlyName is null, the Server value is used; for example, a device with
                    // no description is named by its Server string.
                    update.name = update.device.Info?.FriendlyName ?? update.device.Server;
                    service.CopyPciture(update.device.RemoteEndPoint, update.Create, update.Update, 0L);
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                await Task.Delay(1000);
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Bridge from the caller's token to a task raced against the domain browse and each
        /// resolve buffer.
        /// </summary>
        private sealed class MdnsCancellation
        {
            public TaskCompletionSource<object> completion;

            internal void Cancel()
            {
                completion.TrySetCanceled();
            }
        }

        /// <summary>
        /// Gives the resolver a callback target: each discovered host is posted into the buffer,
        /// and Complete ends the buffer once the resolve task finishes.
        /// </summary>
        private sealed class MdnsHostBuffer
        {
            public BufferBlock<IZeroconfHost> buffer;

            internal void Post(IZeroconfHost host)
            {
                DataflowBlock.Post(this.buffer, host);
            }

            /// <summary>
            /// The resolve task's result is ignored; all hosts have already arrived through Post,
            /// so completing the buffer is enough to end the reading loop.
            /// </summary>
            internal void Complete(Task<IReadOnlyList<IZeroconfHost>> resolveTask)
            {
                this.buffer.Complete();
            }
        }

        /// <summary>
        /// Holds one resolved host and its parsed address for the service callbacks.
        /// </summary>
        private sealed class MdnsHostUpdate
        {
            public IPAddress address;

            public IZeroconfHost host;

            internal DiskToken Create()
            {
                DiskToken result = new DiskToken(address)
                {
                    SavePlugin = new string[1]
                    {
                        Seldevel.NetworkDiscovery.StringConstants.PROTO_MDNS_NAME
                    },
                    ViewResource = new string[1]
                    {
                        host.DisplayName
                    }
                };
                return result;
            }

            /// <summary>
            /// Same merge rules as the SSDP update, using the protocol name for mDNS and the host's
            /// DisplayName.
            /// </summary>
            internal bool Update(DiskToken item)
            {
                bool result = false;
                if (!item.SavePlugin.Contains(Seldevel.NetworkDiscovery.StringConstants.PROTO_MDNS_NAME))
                {
                    item.SavePlugin = MenuItemEventArgs.IncreaseTextFile(item.SavePlugin, Seldevel.NetworkDiscovery.StringConstants.PROTO_MDNS_NAME);
                    result = true;
                }
                if (item.ViewResource == null)
                {
                    DiskToken target = item;
                    string[] names = new string[1]
                    {
                        host.DisplayName
                    };
                    target.ViewResource = names;
                    result = true;
                }
                else if (!item.ViewResource.Contains(host.DisplayName))
                {
                    item.ViewResource = MenuItemEventArgs.IncreaseTextFile(item.ViewResource, host.DisplayName);
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Browses mDNS domains and then resolves hosts for them, repeating every second until
        /// cancelled. Disposal, socket and null-argument errors within a round are swallowed and
        /// the next round starts after the pause.
        /// </summary>
        public async Task OpenSelection(ResourceService service, CancellationToken cancellationToken)
        {
            MdnsCancellation cancellation = new MdnsCancellation
            {
                completion = new TaskCompletionSource<object>()
            };
            CancellationTokenRegistration registration = cancellationToken.Register(cancellation.Cancel);
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // This first buffer is replaced for each domain below before anything reads
                    // it.
                    MdnsHostBuffer hosts = new MdnsHostBuffer();
                    hosts.buffer = new BufferBlock<IZeroconfHost>();
                    // The browse uses a 500 ms scan time, 1 retry and a 2000 ms retry delay, and
                    // is passed to PageInfo.PrintBitmap with ReportException.
                    Task<ILookup<string, string>> browsedDomains = PageInfo.PrintBitmap(ZeroconfResolver.BrowseDomainsAsync(TimeSpan.FromMilliseconds(500.0), 1, 2000, null, cancellationToken), new Action<Exception>(ReportException));
                    Task[] tasks = new Task[]
                    {
                        browsedDomains,
                        cancellation.completion.Task
                    };
                    // Cancellation ends the method even while the browse is still running.
                    if (await Task.WhenAny(tasks) == cancellation.completion.Task)
                    {
                        return;
                    }
                    List<string> serviceNames = new List<string>();
                    ILookup<string, string> domains = await browsedDomains;
                    // A null browse result raises a plain Exception. None of the catch clauses
                    // below match it, so it leaves the method.
                    if (domains == null)
                    {
                        throw new Exception(StoreTree.ClearTextFile(123297));
                    }
                    using (IEnumerator<IGrouping<string, string>> enumerator = domains.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            IGrouping<string, string> item = enumerator.Current;
                            try
                            {
                                // serviceNames is never reset inside a round, so each resolve
                                // covers every domain seen so far. With domains A then B, the
                                // first resolve asks for [A] and the second for [A, B].
                                serviceNames.Add(item.Key);
                            }
                            catch
                            {
                            }
                            // A new resolve starts for every domain with its own buffer, which
                            // is completed when that resolve finishes.
                            hosts = new MdnsHostBuffer
                            {
                                buffer = new BufferBlock<IZeroconfHost>()
                            };
                            // The resolve uses a 2 s scan time, 1 retry and a 2000 ms delay. Its
                            // faults go to an empty handler, and ContinueWith without options runs
                            // hosts.Complete on whatever outcome the wrapped task has.
                            PageInfo.PrintBitmap(PageInfo.PrintBitmap(ZeroconfResolver.ResolveAsync(serviceNames, TimeSpan.FromSeconds(2.0), 1, 2000, new Action<IZeroconfHost>(hosts.Post), cancellationToken), exception => { }).ContinueWith(new Action<Task<IReadOnlyList<IZeroconfHost>>>(hosts.Complete)), new Action<Exception>(ReportException));
                            while (!cancellationToken.IsCancellationRequested)
                            {
                                MdnsHostUpdate update = new MdnsHostUpdate();
                                Task<bool> available = DataflowBlock.OutputAvailableAsync(hosts.buffer);
                                Task[] tasks2 = new Task[]
                                {
                                    available,
                                    cancellation.completion.Task
                                };
                                if (await Task.WhenAny(tasks2) == cancellation.completion.Task)
                                {
                                    return;
                                }
                                // False means this domain's resolve has finished and its buffer is
                                // drained, so the loop moves on to the next domain.
                                if (!await available)
                                {
                                    break;
                                }
                                update.host = await DataflowBlock.ReceiveAsync(hosts.buffer);
                                // A host with a null IPAddress throws ArgumentNullException, which
                                // the catch below absorbs, so the rest of the round is abandoned
                                // and a new round starts after the pause.
                                update.address = IPAddress.Parse(update.host.IPAddress);
                                service.CopyPciture(update.address, update.Create, update.Update, 0L);
                            }
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException)
                {
                }
                catch (ArgumentNullException)
                {
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                await Task.Delay(1000);
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Bridge from the caller's token to a task raced against subnet-scan replies.
        /// </summary>
        private sealed class SubnetScanCancellation
        {
            public TaskCompletionSource<object> completion;

            internal void Cancel()
            {
                completion.TrySetCanceled();
            }
        }

        /// <summary>
        /// Holds one scan reply and its converted latency for the service callbacks.
        /// </summary>
        private sealed class SubnetReplyUpdate
        {
            public ConfigSet reply;

            public float latency;

            internal DiskToken Create()
            {
                DiskToken result = new DiskToken(reply.ReplyAddress);
                result.BatchBuildPage = latency;
                result.SavePlugin = new string[1]
                {
                    Seldevel.NetworkDiscovery.StringConstants.PROTO_SUBNET_SCAN_NAME
                };
                return result;
            }

            /// <summary>
            /// Always returns true, because the latency is overwritten on every reply even when it
            /// is unchanged; the subnet tag is added only when missing.
            /// </summary>
            internal bool Update(DiskToken item)
            {
                if (!item.SavePlugin.Contains(Seldevel.NetworkDiscovery.StringConstants.PROTO_SUBNET_SCAN_NAME))
                {
                    item.SavePlugin = MenuItemEventArgs.IncreaseTextFile(item.SavePlugin, Seldevel.NetworkDiscovery.StringConstants.PROTO_SUBNET_SCAN_NAME);
                }
                item.BatchBuildPage = latency;
                return true;
            }
        }

        /// <summary>
        /// Runs subnet scans in rounds. Each buffer from RegistryDictionary.ClearTextFile is
        /// drained, then the loop pauses one second and starts a new scan.
        /// </summary>
        public async Task SavePlugin(ResourceService service, CancellationToken cancellationToken)
        {
            SubnetScanCancellation cancellation = new SubnetScanCancellation
            {
                completion = new TaskCompletionSource<object>()
            };
            CancellationTokenRegistration registration = cancellationToken.Register(cancellation.Cancel);
            while (!cancellationToken.IsCancellationRequested)
            {
                // The provider itself, not its current value, is passed, so the scan can read
                // project information when it needs it.
                BufferBlock<ConfigSet> block = RegistryDictionary.ClearTextFile(projectInfoProvider, cancellationToken);
                while (!cancellationToken.IsCancellationRequested)
                {
                    SubnetReplyUpdate update = new SubnetReplyUpdate();
                    Task<bool> available = DataflowBlock.OutputAvailableAsync(block);
                    Task[] tasks = new Task[]
                    {
                        available,
                        cancellation.completion.Task
                    };
                    if (await Task.WhenAny(tasks) == cancellation.completion.Task)
                    {
                        return;
                    }
                    if (!await available)
                    {
                        break;
                    }
                    update.reply = await DataflowBlock.ReceiveAsync(block);
                    // Replies whose ClearTextFile flag is set are skipped without touching the
                    // service.
                    if (!update.reply.ClearTextFile)
                    {
                        TimeSpan latency = update.reply.Latency;
                        // The latency's total milliseconds and the value 2 are passed to
                        // ConditionDictionary.ClearTextFile, and the result is stored as a float.
                        // For example, a 1.5 ms latency passes 1.5.
                        update.latency = (float)ConditionDictionary.ClearTextFile(latency.TotalMilliseconds, 2);
                        service.CopyPciture(update.reply.ReplyAddress, update.Create, update.Update, 0L);
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                await Task.Delay(1000);
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }
        }
    }
}
