/*
 * Wraps Addin.LoadPackage for an address, both as a blocking call (ReduceMethod) and as an
 * awaitable run on a pool thread (UncheckGroup). Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;

namespace IxdaRex
{
	public class Assembly : EmulatorStack, IDisposable
	{
		public Assembly() {
		}
		public async Task<string> UncheckGroup(IPAddress address) {
			var result = await Task.Run(() => Addin.LoadPackage(address));

			return result;
		}
		public string ReduceMethod(IPAddress address) {
			var result = Addin.LoadPackage(address);

			return result;
		}
		public void Dispose() {}
	}
}
