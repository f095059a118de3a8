/*
 * Runs one device-discovery request and streams the results back through an editor. Construction
 * arms a 20-second timeout and starts the discovery engine's preparation step. It then waits for
 * the vendor-lookup task before starting discovery with the protocol flags copied from the
 * request. Each device-added event becomes an LndDeviceData record. The records are buffered in
 * 500 ms windows, reduced to the latest entry per IP, and sent as one LndDataMessage. Dispose only
 * cancels a token. The callback registered on that token tears down the device subscription, the
 * discovery object and the timeout timer.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using MacAddressVendorLookup;

namespace IxdaRex
{
	internal class PcitureSettings : IDisposable
	{
		private readonly LndRequestMessage request;

		private readonly ToolbarTable discovery;

		private readonly PcitureEditor editor;

		private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

		private Action timedOut;

		private IDisposable timeoutSubscription;

		/// <summary>
		/// Subscribers here are invoked when the 20-second timer fires. The add and remove
		/// accessors swap the delegate with a compare-exchange retry loop, so concurrent
		/// subscriptions are not lost.
		/// </summary>
		public event Action ReduceMethod
		{
			add
			{
				Action action = timedOut;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref timedOut, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = timedOut;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref timedOut, value2, action2);
				}
				while (action != action2);
			}
		}

		/// <summary>
		/// The timeout is armed before waiting for vendor lookup, so a slow lookup still counts
		/// against the 20 seconds. ContinueWith without options starts discovery even if the lookup
		/// task faults or is cancelled.
		/// </summary>
		public PcitureSettings(LndRequestMessage keywordsList, PcitureEditor pathHandle, ToolbarTable userData)
		{
			request = keywordsList;
			editor = pathHandle;
			discovery = userData;
			LoadPackage();
			discovery.DeviceDiscoveryEngine.UncheckGroup();
			Task<AddressMatcher> reduceMethod = discovery.DeviceDiscoveryEngine.ReduceMethod;
			reduceMethod.ContinueWith(OnVendorLookupReady);
		}

		private void StartDiscovery()
		{
			CompositeDisposable dispose = new CompositeDisposable();
			// Protocol switches must be set from the request before TestDirectory starts
			// discovery.
			discovery.versionLength.ReduceMethod = request.UseProtocolArp;
			discovery.keywordsList.ReduceMethod = request.UseProtocolSubnetPing;
			discovery.userData.ReduceMethod = request.UseProtocolSsdp;
			discovery.pathHandle.ReduceMethod = request.UseProtocolZeroconf;
			// The event subscription is built before discovery starts, so devices reported
			// immediately are not missed.
			dispose.Add(Observable.FromEvent<BuilderConverter, ContextEventArgs>(AddDeviceHandler, RemoveDeviceHandler).Select((ContextEventArgs k) => new LndDeviceData
			{
				IP = k.Item.IPString,
				Hostname = k.Item.SplitClient,
				MacAddress = k.Item.MacAddressString,
				MacVendorInfo = k.Item.LoadPackage,
				ResponseLatency = k.Item.ClearTemplate,
				Descriptions = k.Item.TestDirectory?.ToArray() ?? SymbolType.keywordsList,
				DiscoveryProtocols = (k.Item.UnregisterView?.ToArray() ?? SymbolType.keywordsList)
			}).Buffer(TimeSpan.FromMilliseconds(500.0)).Subscribe(OnDevicesBuffered));
			discovery.TestDirectory();
			// If Dispose already ran, Register invokes this cleanup at once on the calling thread.
			cancellation.Token.Register(delegate
			{
				dispose.Dispose();
				discovery.Dispose();
				IDisposable disposable = timeoutSubscription;
				disposable?.Dispose();
			});
		}

		/// <summary>
		/// With no editor, the batch is silently dropped.
		/// </summary>
		private void SendDevices(LndDeviceData[] devices)
		{
			PcitureEditor pcitureEditor = editor;
			pcitureEditor?.CloneNetwork(new LndDataMessage
			{
				SentinelID = editor.SentinelID,
				LndDevices = devices,
				MagnetoUniqueID = request.MagnetoUniqueID,
				RequestGuid = request.RequestGuid
			});
		}

		/// <summary>
		/// Disposes any previous timer before creating a new one. Calling it again restarts the
		/// full 20-second window.
		/// </summary>
		public void LoadPackage()
		{
			IDisposable disposable = timeoutSubscription;
			disposable?.Dispose();
			timeoutSubscription = Observable.Timer(TimeSpan.FromSeconds(20.0)).Subscribe(OnTimeout);
		}

		public void Dispose()
		{
			cancellation.Cancel();
		}

		private void OnVendorLookupReady(Task<AddressMatcher> task)
		{
			StartDiscovery();
		}

		private void AddDeviceHandler(BuilderConverter handler)
		{
			discovery.LoadPackage += handler;
		}

		private void RemoveDeviceHandler(BuilderConverter handler)
		{
			discovery.LoadPackage -= handler;
		}

		private void OnDevicesBuffered(System.Collections.Generic.IList<LndDeviceData> devices)
		{
			if (devices.Any())
			{
				LndDeviceData[] obj = (from g in from d in devices
					group d by d.IP
					select g into g
					select g.Last()).ToArray();
				SendDevices(obj);
			}
		}

		/// <summary>
		/// The tick value is ignored; the handler only raises the timeout event.
		/// </summary>
		private void OnTimeout(long tick)
		{
			Action action = timedOut;
			action?.Invoke();
		}
	}
}
