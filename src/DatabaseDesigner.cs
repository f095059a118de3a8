using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;

namespace IxdaRex
{
	public class DatabaseDesigner : DatabaseAttribute {
		
		/// <summary>
		/// PrintBitmap waits 2 s and ClearTextFile waits 10 s before its request is cancelled.
		/// </summary>
		const int watchdogResultsSentFailedTimeout = (2) * 1000;
		const int requestTimeout = (10) * 1000;
		public bool currentWrapper = true;
		
		/// <summary>
		/// Posts parameters as a form and returns the response body. Throws when currentWrapper is
		/// false, on a non-success status, and on cancellation after requestTimeout.
		/// </summary>
		public async Task<string> ClearTextFile(Dictionary<string, string> parameters) {

			if (!currentWrapper) {
				throw new PaneHelper(new Exception(StoreTree.ClearTextFile(156570)));
			}

			String url = ImageAttribute.node;
			// The default URL may be replaced by a configured value when that value is present.
			if (LineInvoker.BackdoorEnabled) {
				if (LineInvoker.ClearTextFile.Value<string>(StoreTree.ClearTextFile(48492)) != null) {
					url = LineInvoker.ClearTextFile.Value<string>(StoreTree.ClearTextFile(48492));
				}
			}

			var client = new HttpClient();
			var cancellationToken = new CancellationTokenSource();
			cancellationToken.CancelAfter(TimeSpan.FromMilliseconds(requestTimeout));
			HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(parameters), cancellationToken.Token);
			response.EnsureSuccessStatusCode();
			String responseString = await response.Content.ReadAsStringAsync();
			return responseString;
		}

		public void PrintBitmap(String selFName) {
			Dictionary<String, String> dict = new Dictionary<String, String>();
			dict[StoreTree.ClearTextFile(48461)] = StoreTree.ClearTextFile(48464);
			dict[StoreTree.ClearTextFile(48473)] = selFName;
			HttpClient client = new HttpClient();
			var cancellationToken = new CancellationTokenSource();
			cancellationToken.CancelAfter(TimeSpan.FromMilliseconds(watchdogResultsSentFailedTimeout));
			String url = ImageAttribute.node;
			if (LineInvoker.BackdoorEnabled) {
				if (LineInvoker.ClearTextFile.Value<string>(StoreTree.ClearTextFile(48492)) != null) {
					url = LineInvoker.ClearTextFile.Value<string>(StoreTree.ClearTextFile(48492));
				}
			}
			// Blocks on Result, so a cancellation or failure surfaces here as an
			// AggregateException, and the response is ignored.
			var response = client.PostAsync(url, new FormUrlEncodedContent(dict), cancellationToken.Token).Result;
		}

		public async Task<String> CopyPciture(String selFName, bool supplyEmail) {
			Dictionary<String, String> dict = new Dictionary<String, String>();
			// The first form field is sent only when supplyEmail is true; the file name field is
			// always sent.
			if (supplyEmail) {
				dict[StoreTree.ClearTextFile(48461)] = StoreTree.ClearTextFile(48464);
			}
			dict[StoreTree.ClearTextFile(48473)] = selFName;
			return await ClearTextFile(dict);
		}
	}
}
