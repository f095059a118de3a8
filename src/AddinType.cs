/*
 * Relays the results of a network device discovery run, configured from an LND request, to a
 * sentinel as LndDataMessage batches, and raises a timeout event 20 seconds after the latest timer
 * restart. The constructor starts the timer and calls the engine's CopyPciture. It then waits for
 * the engine's ClearTextFile task before StartDiscovery enables protocols and subscribes to found
 * devices. Devices are buffered in 500 ms windows, reduced to one record per IP and sent. Dispose
 * cancels a token whose registered callback disposes the subscription, the discovery scope and the
 * timer.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
 
using System.Threading;
 
namespace IxdaRex {
    class AddinType:IDisposable{    
        #region Private Members
        private readonly MagHubShared.Messaging.Messages.MagnetoMessages.LndRequestMessage request;
        private readonly RegistryScope discovery;
        private readonly ToolboxLayout sentinel;
        /// <summary>
        /// Invocation list behind the ClearTextFile event; swapped atomically by its accessors and
        /// read by OnTimeout.
        /// </summary>
        private Action timeoutElapsed;
        private IDisposable timeoutSubscription;
        #endregion
        private readonly System.Threading.CancellationTokenSource cancellation = new System.Threading.CancellationTokenSource();
        #region Constructors
        public AddinType(MagHubShared.Messaging.Messages.MagnetoMessages.LndRequestMessage request, ToolboxLayout sentinel, RegistryScope discovery) {            
            this.request = request;
            this.sentinel = sentinel;
            this.discovery = discovery;
            IncreaseTextFile();            
            this.discovery.DeviceDiscoveryEngine.CopyPciture();
            // ContinueWith without options runs the handler whether the task completes, faults or
            // is cancelled, and the handler ignores the task's result.
            System.Threading.Tasks.Task lookupTask = this.discovery.DeviceDiscoveryEngine.ClearTextFile.ContinueWith(OnVendorLookupReady);
        }
        #endregion
        #region Public Events
        /// <summary>
        /// Each accessor retries until CompareExchange confirms no other thread replaced
        /// timeoutElapsed between the read and the swap, so concurrent add and remove calls are not
        /// lost.
        /// </summary>
        public event Action ClearTextFile {
            add {
                Action previous;
                Action current = timeoutElapsed;
                do {
                    previous = current;
                    Action combined = MenuItemHelper.ClearTextFile(System.Delegate.Combine(previous, value));
                    current = System.Threading.Interlocked.CompareExchange(ref timeoutElapsed, combined, previous);
                } while(!ReferenceEquals(current, previous));
            }
            remove {
                Action previous;
                Action current = timeoutElapsed;
                do {
                    previous = current;
                    Action combined = MenuItemHelper.ClearTextFile(System.Delegate.Remove(previous, value));
                    current = System.Threading.Interlocked.CompareExchange(ref timeoutElapsed, combined, previous);
                } while(!ReferenceEquals(current, previous));
            }
        }
        #endregion
        #region Private Methods
        private void StartDiscovery() {
            discovery.node.ClearTextFile = request.UseProtocolArp;
            discovery.currentWrapper.ClearTextFile = request.UseProtocolSubnetPing;
            discovery.userDataInitialized.ClearTextFile = request.UseProtocolSsdp;
            discovery.handlerInitialized.ClearTextFile = request.UseProtocolZeroconf;
            // FromEvent attaches through AddDeviceHandler on subscribe and detaches through
            // RemoveDeviceHandler when eventSubscription is disposed; null collections fall back
            // to BitmapSite.currentWrapper.
            var eventSubscription = Observable
                .FromEvent<MenuItemCollection, DockingPaneResolver>(AddDeviceHandler, RemoveDeviceHandler)
                .Select(ci => new LndDeviceData {
                    IP = ci.Item.IPString,
                    Hostname = ci.Item.RebuildMenuItem,
                    MacAddress = ci.Item.MacAddressString,
                    MacVendorInfo = ci.Item.IncreaseTextFile,
                    ResponseLatency = ci.Item.BatchBuildPage,
                    Descriptions = ci.Item.ViewResource?.ToArray() ?? BitmapSite.currentWrapper,
                    DiscoveryProtocols = ci.Item.SavePlugin?.ToArray() ?? BitmapSite.currentWrapper
                })
                .Buffer(TimeSpan.FromMilliseconds(500))
                .Subscribe(OnDevicesBuffered);

            discovery.ViewResource();
            // If Dispose already ran, the token is cancelled and Register runs this cleanup
            // immediately on the calling thread.
            var cancellationTokenSubscription = cancellation.Token.Register(() => {
                eventSubscription.Dispose();
                discovery.Dispose();
                timeoutSubscription?.Dispose();
            });
        }
 
        private void SendDevices(LndDeviceData[] devices) {
            sentinel?.BatchBuildComponent(new LndDataMessage() {
                                                             SentinelID        = sentinel.SentinelID,
                                                             LndDevices        = devices,
                                                             MagnetoUniqueID   = request.MagnetoUniqueID,
                                                             RequestGuid       = request.RequestGuid
                                                         });
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Disposing the pending timer first means only the newest 20-second countdown can fire
        /// OnTimeout, so each call pushes the timeout back.
        /// </summary>
        public void IncreaseTextFile() {
             timeoutSubscription?.Dispose();
             timeoutSubscription = Observable.Timer(TimeSpan.FromSeconds(20)).Subscribe(OnTimeout);
 
        }
        public void Dispose() {
            cancellation.Cancel();
        }
        #endregion
        #region Event Handlers
        private void OnVendorLookupReady(System.Threading.Tasks.Task<MacAddressVendorLookup.AddressMatcher> lookupTask) {
            StartDiscovery();
        }
        private void AddDeviceHandler(MenuItemCollection handler) {
            discovery.IncreaseTextFile += handler;
        }
        private void RemoveDeviceHandler(MenuItemCollection handler) {
            discovery.IncreaseTextFile -= handler;
        }
        private void OnDevicesBuffered(System.Collections.Generic.IList<LndDeviceData> devices) {
            // Buffer emits a list every 500 ms even when nothing arrived, so empty windows are
            // skipped here.
            if (devices.Any()) {
                // Keeps the last record per IP, in order of each IP's first appearance: a window
                // holding A, B, A' yields [A', B].
                var lndDeviceMessages = devices.GroupBy(ld => ld.IP).Select(gr => gr.Last()).ToArray();
                SendDevices(lndDeviceMessages);
            }
        }
        /// <summary>
        /// The timer emits one tick and completes, so each restart can raise the event at most
        /// once.
        /// </summary>
        private void OnTimeout(long tick) {
            timeoutElapsed?.Invoke();
        }
        #endregion
    }
}
