/*
 * Defines the display strings for discovery buttons, labels, protocols, menu items and alerts, and
 * ToolbarTable, which runs one device-discovery session at a time. ToolbarTable holds four enable
 * toggles built from the protocol strings. A session can run locally through PathHelper, or
 * remotely by asking an IPingServer to run it on a sentinel and feeding its reported devices in.
 * Both paths create a fresh DeviceDesigner and a CancellationTokenSource, and LoadBitmap tears
 * both down. Subscribers learn of errors, toggle changes, running-state changes and discovered
 * devices through four events whose handler lists are updated without locks.
 */
using Seldevel.NetworkDiscovery;
using Seldevel.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;

namespace Seldevel.NetworkDiscovery
{
	public static class StringConstants
	{

		#region buttons

		public static readonly string BTN_ADD_SELECTED_SUMMARY = "Add selected devices to current";

		public static readonly string BTN_ADD_ALL_SUMMARY = "Add all discovered devices to current";

		public static readonly string BTN_OPEN_TARGET = "Open targets in their respective viewers";

		public static readonly string BTN_EXPORT_CSV = "Export devices to CSV";

		public static readonly string BTN_RESTART_SCAN = "Quickly Restart Scan";

		public static readonly string BTN_START_SCAN = "Start Scan for Subnet";

		public static readonly string BTN_STOP_SCAN = "Stop Running Scan";

		#endregion

		#region labels

		public static readonly string LABEL_DISCOVERY_METHODS = "Enabled discovery methods:";

		#endregion

		#region protocols

		public static readonly string PROTO_SUBNET_SCAN_DESC = "Finds IP addresses assigned to your devices by asking the network";

		public static readonly string PROTO_SUBNET_SCAN_NAME = "Subnet Scan";

		public static readonly string PROTO_MDNS_DESC = "Used for name discovery via Multi-cast DNS";

		public static readonly string PROTO_MDNS_NAME = "mDNS";

		public static readonly string PROTO_SSDP_DESC = "Used for service discovery Simple Service Discovery Protocol";

		public static readonly string PROTO_SSDP_NAME = "SSDP";

		public static readonly string PROTO_ARP_DESC = "Used to detect static IPs. A little bit invasive to scan using ARP.";

		public static readonly string PROTO_ARP_NAME = "ARP Scan";

		#endregion

		#region menu items

		public static readonly string MENU_ITEM_COPY_IP = "Copy IP";

		public static readonly string MENU_ITEM_COPY_MAC = "Copy MAC";

		public static readonly string MENU_ITEM_COPY_HOSTNAME = "Copy Hostname";

		#endregion

		#region alerts

		public static readonly string ALERT_ENABLE_METHOD_TO_START = "You must select at least one method to discover a subnet device with";

		public static readonly string ALERT_SELECT_ITEM_TO_TRACE = "No items were selected to trace, please select at least one.";

		#endregion

		public static readonly string NEW_SUMMARY_NAME = "Scan at";

	}
}

namespace IxdaRex
{
	public class ToolbarTable : IDisposable
	{

		#region move

		/// <summary>
		/// Holds the four toggles in a fixed order: subnet scan, mDNS, SSDP, ARP. CanStart reads
		/// this array to check that at least one toggle is enabled.
		/// </summary>
		public readonly MenuSerializer[] se;

		#endregion

		#region fields

		private Action<Exception> errorOccurred;

		private Action<MenuSerializer> methodChanged;

		private Action runningChanged;

		private BuilderConverter deviceDiscovered;

		private bool isRunning;

		/// <summary>
		/// Collects devices for the current session. It is null while no session runs, so late
		/// device reports are dropped.
		/// </summary>
		private DeviceDesigner discovery;

		/// <summary>
		/// Created per session. LoadBitmap cancels it, which triggers the remote session's cleanup
		/// callback.
		/// </summary>
		private CancellationTokenSource cancellation;

		private PathHelper discoveryEngine;

		public readonly MenuSerializer keywordsList = new MenuSerializer(StringConstants.PROTO_SUBNET_SCAN_NAME, StringConstants.PROTO_SUBNET_SCAN_DESC);

		public readonly MenuSerializer pathHandle = new MenuSerializer(StringConstants.PROTO_MDNS_NAME, StringConstants.PROTO_MDNS_DESC);

		public readonly MenuSerializer userData = new MenuSerializer(StringConstants.PROTO_SSDP_NAME, StringConstants.PROTO_SSDP_DESC);

		public readonly MenuSerializer versionLength = new MenuSerializer(StringConstants.PROTO_ARP_NAME, StringConstants.PROTO_ARP_DESC);

		#endregion
		#region events

		/// <summary>
		/// Add and remove build a new combined delegate and install it with a compare-exchange.
		/// They retry if another thread changed the field between the read and the swap, so
		/// concurrent subscribers are never lost. The same loop is used by the next three events.
		/// </summary>
		public event Action<Exception> ReduceMethod

		{

			add

			{

				var current = errorOccurred;

				Action<Exception> previous;

				do

				{

					previous = current;

					var combined = StoreResolver.ReduceMethod(Delegate.Combine(previous, value));

					current = Interlocked.CompareExchange(ref errorOccurred, combined, previous);

				} while (current != previous);

			}

			remove

			{

				var current = errorOccurred;

				Action<Exception> previous;

				do

				{

					previous = current;

					var combined = StoreResolver.ReduceMethod(Delegate.Remove(previous, value));

					current = Interlocked.CompareExchange(ref errorOccurred, combined, previous);

				} while (current != previous);

			}

		}

		public event Action<MenuSerializer> UncheckGroup

		{

			add

			{

				var current = methodChanged;

				Action<MenuSerializer> previous;

				do

				{

					previous = current;

					var combined = StoreList.ReduceMethod(Delegate.Combine(previous, value));

					current = Interlocked.CompareExchange(ref methodChanged, combined, previous);

				} while (current != previous);

			}

			remove

			{

				var current = methodChanged;

				Action<MenuSerializer> previous;

				do

				{

					previous = current;

					var combined = StoreList.ReduceMethod(Delegate.Remove(previous, value));

					current = Interlocked.CompareExchange(ref methodChanged, combined, previous);

				} while (current != previous);

			}

		}

		public event Action UpdateMemory

		{

			add

			{

				var current = runningChanged;

				Action previous;

				do

				{

					previous = current;

					var combined = DiskDesigner.ReduceMethod(Delegate.Combine(previous, value));

					current = Interlocked.CompareExchange(ref runningChanged, combined, previous);

				} while (current != previous);

			}

			remove

			{

				var current = runningChanged;

				Action previous;

				do

				{

					previous = current;

					var combined = DiskDesigner.ReduceMethod(Delegate.Remove(previous, value));

					current = Interlocked.CompareExchange(ref runningChanged, combined, previous);

				} while (current != previous);

			}

		}

		public event BuilderConverter LoadPackage
		{

			add

			{

				var current = deviceDiscovered;

				BuilderConverter previous;

				do

				{

					previous = current;

					var combined = ToolboxContext.ReduceMethod(Delegate.Combine(previous, value));

					current = Interlocked.CompareExchange(ref deviceDiscovered, combined, previous);

				} while (current != previous);

			}

			remove

			{

				var current = deviceDiscovered;

				BuilderConverter previous;

				do

				{

					previous = current;

					var combined = ToolboxContext.ReduceMethod(Delegate.Remove(previous, value));

					current = Interlocked.CompareExchange(ref deviceDiscovered, combined, previous);

				} while (current != previous);

			}

		}

		#endregion
		#region properties

		public bool IsRunning

		{

			get

			{

				return isRunning;

			}

			private set

			{

				isRunning = value;

			}

		}

		public PathHelper DeviceDiscoveryEngine

		{

			get

			{

				return discoveryEngine;

			}

			private set

			{

				discoveryEngine = value;

			}

		}

		#endregion

		public ToolbarTable(Func<NetworkResolver> createPinger, Func<ActivityOptions> createArpScanner, Func<EmulatorStack> createHostnameResolver)

		{

			// The three factories are handed to the engine, which builds the pinger, ARP scanner
			// and hostname resolver from them.
			DeviceDiscoveryEngine = new PathHelper(createPinger, createArpScanner, createHostnameResolver);

			se = new[]
{

				this.keywordsList,

				this.pathHandle,

				this.userData,

				versionLength

			};

			// SubscribeToMethod is passed with the array so that toggle changes can be forwarded
			// through OnMethodChanged.
			ProcessSettings.UncheckGroup<MenuSerializer>(se, SubscribeToMethod);

		}

		private void OnMethodChanged(MenuSerializer method)

		{

			methodChanged?.Invoke(method);

		}

		private void OnDeviceDiscovered(ContextEventArgs args)

		{

			deviceDiscovered?.Invoke(args);

		}

		public void Dispose()

		{

			LoadBitmap();

		}

		#region methods

		/// <summary>
		/// Refuses a second session while one is running. It also refuses when every toggle is off,
		/// and raises an alert error in that case.
		/// </summary>
		private bool CanStart()

		{

			if (IsRunning) return false;

			if (se.All(method => !method.ReduceMethod))

			{

				errorOccurred?.Invoke(new Exception(StringConstants.ALERT_ENABLE_METHOD_TO_START));

				return false;

			}

			return true;

		}

		/// <summary>
		/// Runs discovery remotely on the sentinel with the given id, through the same running
		/// state, events and stop path as a local scan.
		/// </summary>
		public async Task HidePage(IPingServer server, long sentinelId)

		{

			if (!CanStart()) return;

			IsRunning = true;

			cancellation = new CancellationTokenSource();

			discovery = new DeviceDesigner();

			discovery.ReduceMethod += OnDeviceDiscovered;

			runningChanged?.Invoke();

			// Only reports whose SentinelID matches this session's sentinel are used. Reports for
			// other sentinels on the same server are ignored.
			var deviceSubscription = Observable.FromEvent<ActivatorCollection, ISentinelLndDeviceDataArgs>(handler => server.SentinelLndDeviceDataReceived += handler, handler => server.SentinelLndDeviceDataReceived -= handler)

				.Where(args => args.SentinelID == sentinelId)

				.Subscribe(args =>

				{

					var ip = IPAddress.Parse(args.IP);

					// The MAC arrives as colon-separated hex pairs, so "0A:1B" becomes the bytes
					// 0x0A, 0x1B. An empty or null MAC falls back to
					// ProcessConverter.keywordsList.
					var mac = !string.IsNullOrEmpty(args.MacAddress)

						? new PhysicalAddress(args.MacAddress.Split(':').Select(part => Convert.ToByte(part, 16)).ToArray())

						: ProcessConverter.keywordsList;

					// Passes the IP, a factory for a new ProjectContext, and an updater that
					// overwrites the same six fields with the latest report. The null-conditional
					// call skips reports that arrive after LoadBitmap has cleared discovery.
					discovery?.UncheckGroup(ip, () => new ProjectContext(ip)

						{

							TestDirectory = args.Descriptions,

							SplitClient = args.Hostname,

							UnregisterView = args.DiscoveryProtocols,

							LoadPackage = args.MacVendorInfo,

							UncheckGroup = mac,

							ClearTemplate = args.ResponseLatency

						},

						device =>

						{

							device.TestDirectory = args.Descriptions;

							device.SplitClient = args.Hostname;

							device.UnregisterView = args.DiscoveryProtocols;

							device.LoadPackage = args.MacVendorInfo;

							device.UncheckGroup = mac;

							device.ClearTemplate = args.ResponseLatency;

							return true;

						}, sentinelId);

				});

			// One session id is reused by the first request, every renewal and the final stop, so
			// the server can treat them as one session.
			var sessionId = Guid.NewGuid().ToString();

			var scanToken = cancellation.Token;

			// Toggle arguments go in the order ARP, SSDP, subnet scan, mDNS. If this first request
			// fails, the device subscription and session state are released before the exception
			// propagates.
			try { await server.StartLndOnSentinel(sentinelId, sessionId, versionLength.ReduceMethod, userData.ReduceMethod, keywordsList.ReduceMethod, pathHandle.ReduceMethod); }

			catch

			{

				deviceSubscription?.Dispose();

				LoadBitmap();

				throw;

			}

			// A failed renewal is reported through errorOccurred rather than thrown, and it stops
			// the session.
			Func<Task> renew = async () =>

			{

				try { await server.StartLndOnSentinel(sentinelId, sessionId, versionLength.ReduceMethod, userData.ReduceMethod, keywordsList.ReduceMethod, pathHandle.ReduceMethod); }

				catch (Exception ex)

				{

					errorOccurred?.Invoke(ex);

					LoadBitmap();

				}

			};

			// Each tick, every 5 seconds, calls renew, which re-reads the toggles. Changing a
			// toggle mid-session therefore changes the later requests.
			var renewal = Observable.Interval(TimeSpan.FromSeconds(5))

				.Select(_ => renew().ToObservable())

				.Subscribe();

			// Runs when LoadBitmap cancels the token. It stops device intake and renewals, then
			// asks the server to end the session, reporting any failure as an error.
			scanToken.Register(async () =>

			{

				deviceSubscription?.Dispose();

				renewal?.Dispose();

				try { await server.StopLndOnSentinel(sentinelId, sessionId); }

				catch (Exception ex) { errorOccurred?.Invoke(ex); }

			});

		}

		/// <summary>
		/// Starts a local session: it marks the session running, starts the enabled scanners
		/// against a new DeviceDesigner, and then announces the running-state change.
		/// </summary>
		public void TestDirectory()

		{

			if (!CanStart()) return;

			IsRunning = true;

			cancellation = new CancellationTokenSource();

			discovery = new DeviceDesigner();

			discovery.ReduceMethod += OnDeviceDiscovered;

			StartScanners(discovery, cancellation.Token);

			runningChanged?.Invoke();

		}

		/// <summary>
		/// Does nothing when idle, so repeated calls and Dispose after a stop are harmless. Errors
		/// from Cancel are swallowed so the remaining teardown always runs.
		/// </summary>
		public void LoadBitmap()

		{

			if (!IsRunning) return;

			IsRunning = false;

			try { cancellation.Cancel(); }

			catch { }

			cancellation = null;

			discovery.ReduceMethod -= OnDeviceDiscovered;

			// Called only after the handler is detached, so this call cannot raise device events
			// back through this instance.
			discovery.UpdateMemory();

			discovery = null;

			runningChanged?.Invoke();

		}

		/// <summary>
		/// Returns null when no session is running, because discovery is cleared on stop.
		/// </summary>
		public IEnumerable<string> SplitClient()

		{

			return discovery?.LoadPackage();

		}

		private void OnScanError(Exception exception)

		{

			var ex = exception;

			if (ex != null)

			{

				// Cancellation, disposal and socket exceptions are expected when a session is
				// stopped, so they are not reported. A null exception is still passed on to
				// errorOccurred.
				if (ex is OperationCanceledException || ex is ObjectDisposedException || ex is System.Net.Sockets.SocketException) return;

			}

			errorOccurred?.Invoke(exception);

		}

		private void StartScanners(DeviceDesigner target, CancellationToken token)

		{

			// ClearOutline always runs, whatever the toggles say. Each task is handed to
			// PluginQueue.UpdateMemory together with OnScanError for its failures.
			PluginQueue.UpdateMemory(DeviceDiscoveryEngine.ClearOutline(target, token),

				OnScanError);

			// Toggle-to-engine mapping: subnet scan uses UnregisterView, mDNS uses
			// IncreaseActivity, SSDP uses ClearTemplate, and ARP uses LoadPackage.
			if (this.keywordsList.ReduceMethod)

			{

				PluginQueue.UpdateMemory(DeviceDiscoveryEngine.UnregisterView(target, token),

					OnScanError);

			}

			if (this.pathHandle.ReduceMethod)

			{

				PluginQueue.UpdateMemory(DeviceDiscoveryEngine.IncreaseActivity(target, token),

					OnScanError);

			}

			if (userData.ReduceMethod)

			{

				PluginQueue.UpdateMemory(DeviceDiscoveryEngine.ClearTemplate(target, token),

					OnScanError);

			}

			if (versionLength.ReduceMethod)

			{

				PluginQueue.UpdateMemory(DeviceDiscoveryEngine.LoadPackage(target, token),

					OnScanError);

			}

		}

		#endregion

		private void SubscribeToMethod(MenuSerializer method) => method.UncheckGroup += OnMethodChanged;
	}
}
