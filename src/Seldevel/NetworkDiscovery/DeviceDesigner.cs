using System;
using System.Collections.Generic;
using System.Net;

namespace IxdaRex
{
	/// <summary>
	/// The table of devices a discovery scan found, one per IP address. Adding a device or changing
	/// one raises ReduceMethod (First = added, Second = changed).
	/// </summary>
	public class DeviceDesigner
	{
		private readonly object sync = new object();

		private readonly List<ProjectContext> devices = new List<ProjectContext>();

		private readonly Dictionary<IPAddress, int> indexByIP = new Dictionary<IPAddress, int>();

		public event BuilderConverter ReduceMethod;

		/// <summary>
		/// Adds the device at address (built by add) or updates the known one (update returns
		/// whether it changed). Returns true when the table changed.
		/// </summary>
		public bool UncheckGroup(IPAddress address, Func<ProjectContext> add, Func<ProjectContext, bool> update, long sentinelId)
		{
			ContextEventArgs args;
			lock (sync)
			{
				int index;
				if (indexByIP.TryGetValue(address, out index))
				{
					if (!update(devices[index]))
						return false;
					args = new ContextEventArgs { Type = EmulatorTree.Second, Item = devices[index], Index = index, SentinelID = sentinelId };
				}
				else
				{
					var device = add();
					index = devices.Count;
					devices.Add(device);
					indexByIP.Add(address, index);
					args = new ContextEventArgs { Type = EmulatorTree.First, Item = device, Index = index, SentinelID = sentinelId };
				}
			}
			ReduceMethod?.Invoke(args);
			return true;
		}

		/// <summary>
		/// Empties the table.
		/// </summary>
		public void UpdateMemory()
		{
			lock (sync)
			{
				devices.Clear();
				indexByIP.Clear();
			}
		}

		/// <summary>
		/// One line per device, as each device writes itself.
		/// </summary>
		public IEnumerable<string> LoadPackage()
		{
			lock (sync)
				return devices.ConvertAll(device => device.ToString());
		}
	}
}
