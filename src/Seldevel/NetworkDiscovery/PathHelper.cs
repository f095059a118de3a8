using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using MacAddressVendorLookup;
using Seldevel.NetworkDiscovery;
using SsdpRadar;
using Zeroconf;

namespace IxdaRex
{
	/// <summary>
	/// The discovery engine of a local scan: one loop per method, each filling the device table
	/// until the scan is cancelled. The MAC vendor table (oui.txt beside the program) is loaded once
	/// per process.
	/// </summary>
	public class PathHelper
	{
		private static readonly TimeSpan Pause = TimeSpan.FromSeconds(1);

		private static TaskCompletionSource<AddressMatcher> matcherSource;

		private readonly Func<NetworkResolver> createPinger;

		private readonly Func<ActivityOptions> createArpScanner;

		private readonly Func<EmulatorStack> createHostnameResolver;

		public PathHelper(Func<NetworkResolver> createPinger, Func<ActivityOptions> createArpScanner, Func<EmulatorStack> createHostnameResolver)
		{
			this.createPinger = createPinger;
			this.createArpScanner = createArpScanner;
			this.createHostnameResolver = createHostnameResolver;
		}

		/// <summary>
		/// The vendor table, once UncheckGroup has loaded it.
		/// </summary>
		public Task<AddressMatcher> ReduceMethod => LazyInitializer.EnsureInitialized(ref matcherSource).Task;

		/// <summary>
		/// Starts loading the vendor table (once per process).
		/// </summary>
		public void UncheckGroup()
		{
			var source = LazyInitializer.EnsureInitialized(ref matcherSource);
			Task.Run(async () =>
			{
				try
				{
					var reader = new MacVendorBinaryReader();
					using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "oui.txt")))
						await reader.Init(stream);
					source.TrySetResult(new AddressMatcher(reader));
				}
				catch (Exception ex)
				{
					source.TrySetException(ex);
				}
			});
		}

		/// <summary>
		/// Host names: each device added to the table gets its reverse-DNS name.
		/// </summary>
		public async Task ClearOutline(DeviceDesigner target, CancellationToken token)
		{
			using (var resolver = createHostnameResolver())
			{
				BuilderConverter onDevice = async e =>
				{
					if (e.Type != EmulatorTree.First || !string.IsNullOrEmpty(e.Item.SplitClient))
						return;
					var name = await resolver.UncheckGroup(e.Item.IP);
					if (!string.IsNullOrEmpty(name) && !token.IsCancellationRequested)
						target.UncheckGroup(e.Item.IP, () => e.Item, device => Change(device.SplitClient, name, v => device.SplitClient = v), e.SentinelID);
				};
				target.ReduceMethod += onDevice;
				try
				{
					await Task.Delay(Timeout.Infinite, token);
				}
				finally
				{
					target.ReduceMethod -= onDevice;
				}
			}
		}

		/// <summary>
		/// Subnet ping: sweeps the local subnets, adding each address that answers with its latency.
		/// </summary>
		public async Task UnregisterView(DeviceDesigner target, CancellationToken token)
		{
			while (!token.IsCancellationRequested)
			{
				var replies = Probe.PingNetwork(createPinger, token);
				while (await replies.OutputAvailableAsync(token))
				{
					var reply = await replies.ReceiveAsync(token);
					if (reply.Failed)
						continue;
					var latency = (float)Math.Round(reply.Latency.TotalMilliseconds, 2);
					Add(target, reply.TargetAddress, StringConstants.PROTO_SUBNET_SCAN_NAME, device => Change(device.ClearTemplate, latency, v => device.ClearTemplate = v));
				}
				await Task.Delay(Pause, token);
			}
		}

		/// <summary>
		/// mDNS: browses the service types, then resolves their instances, adding each host with its
		/// instance name; a pass every second. The group and port are the overrides setting
		/// "MdnsEndPoint" (address:port), else the mDNS group.
		/// </summary>
		public async Task IncreaseActivity(DeviceDesigner target, CancellationToken token)
		{
			while (!token.IsCancellationRequested)
			{
				ZeroconfResolver.MulticastEndPoint = EndPointSetting("MdnsEndPoint") ?? ZeroconfResolver.MulticastEndPoint;
				var domains = await ZeroconfResolver.BrowseDomainsAsync(TimeSpan.FromMilliseconds(500), 1, 2000, null, token);
				if (domains.Count > 0)
					await ZeroconfResolver.ResolveAsync(domains.Select(d => d.Key), TimeSpan.FromSeconds(2), 1, 2000,
						host => Add(target, IPAddress.Parse(host.IPAddress), StringConstants.PROTO_MDNS_NAME, device => AddDescription(device, host.DisplayName)), token);
				await Task.Delay(Pause, token);
			}
		}

		/// <summary>
		/// SSDP: each pass searches for 6.5 seconds (five requests, a second for each description page),
		/// adding each device with its friendly name, or its server header when it has no description;
		/// the next pass a second later. The group and port are the overrides setting "SsdpEndPoint"
		/// (address:port), else the SSDP group.
		/// </summary>
		public async Task ClearTemplate(DeviceDesigner target, CancellationToken token)
		{
			while (!token.IsCancellationRequested)
			{
				FinderService.MulticastEndPoint = EndPointSetting("SsdpEndPoint") ?? FinderService.MulticastEndPoint;
				var devices = FinderService.StreamDevices(5, TimeSpan.FromMilliseconds(1000), TimeSpan.FromMilliseconds(6500), token);
				while (await devices.OutputAvailableAsync(token))
				{
					var device = await devices.ReceiveAsync(token);
					var name = device.Info?.FriendlyName ?? device.Server;
					Add(target, device.RemoteEndPoint, StringConstants.PROTO_SSDP_NAME, item => AddDescription(item, name));
				}
				await Task.Delay(Pause, token);
			}
		}

		/// <summary>
		/// ARP: reads the neighbour table every second, adding each neighbour with its MAC address
		/// and vendor.
		/// </summary>
		public async Task LoadPackage(DeviceDesigner target, CancellationToken token)
		{
			var scanner = createArpScanner();
			while (!token.IsCancellationRequested)
			{
				var matcher = ReduceMethod.Status == TaskStatus.RanToCompletion ? ReduceMethod.Result : null;
				foreach (var entry in scanner.ReduceMethod())
				{
					var vendor = matcher?.FindInfo(entry.MacAddress)?.Organization ?? string.Empty;
					Add(target, entry.IP, StringConstants.PROTO_ARP_NAME, device =>
						Change(device.UncheckGroup, entry.MacAddress, v => device.UncheckGroup = v) | Change(device.LoadPackage, vendor, v => device.LoadPackage = v));
				}
				await Task.Delay(Pause, token);
			}
		}

		private static void Add(DeviceDesigner target, IPAddress ip, string protocol, Func<ProjectContext, bool> update)
		{
			target.UncheckGroup(ip, () =>
			{
				var device = new ProjectContext(ip);
				AddProtocol(device, protocol);
				update(device);
				return device;
			}, device => AddProtocol(device, protocol) | update(device), 0);
		}

		private static bool AddProtocol(ProjectContext device, string protocol)
		{
			var protocols = device.UnregisterView ?? new string[0];
			if (protocols.Contains(protocol))
				return false;
			device.UnregisterView = protocols.Concat(new[] { protocol }).ToArray();
			return true;
		}

		private static bool AddDescription(ProjectContext device, string description)
		{
			var descriptions = device.TestDirectory ?? new string[0];
			if (description == null || descriptions.Contains(description))
				return false;
			device.TestDirectory = descriptions.Concat(new[] { description }).ToArray();
			return true;
		}

		private static IPEndPoint EndPointSetting(string key)
		{
			var text = FileService.ReduceMethod.Value<string>(key);
			var colon = text?.LastIndexOf(':') ?? -1;
			return colon > 0 ? new IPEndPoint(IPAddress.Parse(text.Substring(0, colon).Trim('[', ']')), int.Parse(text.Substring(colon + 1))) : null;
		}

		private static bool Change<T>(T current, T value, Action<T> set)
		{
			if (Equals(current, value))
				return false;
			set(value);
			return true;
		}
	}
}
