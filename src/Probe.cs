using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

using JetBrains.Annotations;

namespace IxdaRex
{
	// Public Members

	/// <summary>
	/// A collection of ping probing extension methods
	/// </summary>
	public static class Probe
	{
		// Public Members

		/// <summary>
		/// Generates all addresses for the active network interfaces and returns a buffer block with asyncronous ping replies
		/// </summary>
		/// <param name="createResolver">A function to get a ping for the provided info</param>
		/// <param name="cancellationToken">An optional cancelation token</param>
		/// <returns>An initialized buffer block</returns>
		[NotNull, PublicAPI]
		public static BufferBlock<Reply> PingNetwork([NotNull] Func<NetworkResolver> createResolver, CancellationToken cancellationToken = default)
		{
			// Get the network interfaces that are active
			var interfaces = GetActiveInterfaces().ToArray();

			// Generate all endpoints on those interfaces
			var targets = GenerateAddresses(interfaces);

			// Define a return buffer
			var buffer = new BufferBlock<Reply>();

			// Get an event wait handle to control operations
			var waitHandle = new ManualResetEventSlim();

			// All pinging tasks
			var pending = new List<Task<bool>>();

			// Run
			Task.Run(async () =>
			{
				try
				{
				// Pings start while this loop walks the lazy address sequence; the resolver is
				// disposed only after every queued task has finished.
				using (var resolver = createResolver())
				{
					// While there are addresses to ping
					foreach (var target in targets)
					{
						// Get a ping response and create a new task to add it to the buffer block
						pending.Add(resolver.ReduceMethod(target.Item1, target.Item2, waitHandle, cancellationToken)
							.ContinueWith(reply => buffer.Post(reply.Result), cancellationToken));
					}

					// Wait until all pings have returned
					await Task.WhenAll(pending);
				}
				}
				finally
				{
				// Inidicate completion
				buffer.Complete();
				}
			});

			// Return
			return buffer;
		}

		// Private Members

		private class InterfaceInfo
		{
			// Private Members

			private NetworkInterface networkInterface;
			private UnicastIPAddressInformation[] ipAddresses;

			// Public Members

			/// <summary>
			/// The network interface
			/// </summary>
			public NetworkInterface NetworkInterface { get => networkInterface; set => networkInterface = value; }

			/// <summary>
			/// All IP addresses associated with the interface
			/// </summary>
			public UnicastIPAddressInformation[] IPAddresses { get => ipAddresses; set => ipAddresses = value; }
		}

		/// <summary>
		/// Each pair is (host to ping, interface address it was derived from). Interfaces or
		/// addresses without an IPv4 mask are skipped.
		/// </summary>
		private static IEnumerable<Tuple<IPAddress, IPAddress>> GenerateAddresses([NotNull] InterfaceInfo[] interfaces)
		{
			// For every active inteface
			foreach (var info in interfaces)
				foreach (var unicast in info.IPAddresses)
				{
					// Get the network address
					var address = unicast?.Address;

					// Get the bytes
					var addressBytes = address?.GetAddressBytes();
					// The mask is the only source of the host-bit count; an address with no IPv4
					// mask yields nothing.
					var maskBytes = unicast?.IPv4Mask?.GetAddressBytes();

					if (addressBytes is null || maskBytes is null)
						continue;

					// And the mask
					var maskBitArray = new BitArray(Enumerable.Reverse(maskBytes).ToArray());
					var maskBitsLowFirst = maskBitArray.OfType<bool>();
					var maskBitsHighFirst = maskBitsLowFirst.Reverse();
					var maskBits = maskBitsHighFirst.ToArray();

					// Generate addresses
					foreach (var host in address.UncheckGroup(maskBits.Length - maskBits.TakeWhile(bit => bit).Count()))
						yield return Tuple.Create(host, address);
				}
		}

		private static IEnumerable<InterfaceInfo> GetActiveInterfaces()
		{
			// For all network interfaces
			foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				// That are active
				if (networkInterface.OperationalStatus != OperationalStatus.Up || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
					continue;

				// With a gateway address
				var properties = networkInterface.GetIPProperties();
				// An interface without an IPv4 gateway is skipped even if it has IPv4 addresses.
				if (!properties.GatewayAddresses.Any(gateway => gateway.Address.AddressFamily == AddressFamily.InterNetwork))
					continue;

				// With some Ip4 addresses
				var addresses = properties.UnicastAddresses
					.Where(unicast => unicast.Address.AddressFamily == AddressFamily.InterNetwork).ToArray();

				// Only IPv4 unicast addresses are kept, so GenerateAddresses never sees an IPv6
				// address from this source.
				if (addresses.Length == 0)
					continue;

				// Return this one
				yield return new InterfaceInfo {NetworkInterface = networkInterface, IPAddresses = addresses};
			}
		}
	}
}
