using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Seldevel.Model;
using Seldevel.Settings;

namespace Seldevel.Alerts.Actions
{
	/// <summary>
	/// Sends an HTTP request for each firing; address and body are templates. A failed request is
	/// sent again after RetrySeconds until it succeeds or the alert stops.
	/// </summary>
	public class WebRestCall : AlertAction
	{
		private static readonly HttpClient Client = new HttpClient();

		private volatile bool stopped;
		private volatile bool retrying;

		public override string TypeID => "9D2C4A17-3E85-4B6F-8C1A-6A0E5B7D9F23";

		public override string TypeName => "Web REST call";

		[Setting]
		public string RestAddress { get; set; }

		[Setting("POST")]
		public string RestMethod { get; set; }

		[Setting]
		public string Body { get; set; }

		[Setting("20")]
		public double RetrySeconds { get; set; }

		/// <summary>
		/// While a failed request is being retried, new firings are dropped.
		/// </summary>
		[Setting("false")]
		public bool DiscardDuplicateFailures { get; set; }

		public override void PerformAction(ConditionState state, bool didChange, ITraceEventArgs traceEventArgs)
		{
			var address = RenderTemplate(RestAddress, null, null, false);
			var body = RenderTemplate(Body, null, null, false);
			LastPerformResultDescription = RestMethod + " " + address;
			if (DiscardDuplicateFailures && retrying)
				return;
			Task.Run(() => SendWithRetry(address, body));
		}

		public override string PerformTestAlert()
		{
			try
			{
				Send(RenderTemplate(RestAddress, null, null, false), RenderTemplate(Body, null, null, false)).Wait();
			}
			catch (Exception e)
			{
				while (e.InnerException != null)
					e = e.InnerException;
				return e.Message;
			}
			return null;
		}

		private async Task SendWithRetry(string address, string body)
		{
			while (!stopped)
			{
				try
				{
					await Send(address, body);
					retrying = false;
					return;
				}
				catch (Exception e)
				{
					retrying = true;
					TriggerContextException(e);
					await Task.Delay(TimeSpan.FromSeconds(RetrySeconds));
				}
			}
		}

		private async Task Send(string address, string body)
		{
			var request = new HttpRequestMessage(new HttpMethod(RestMethod), address);
			if (!string.IsNullOrEmpty(body))
				request.Content = new StringContent(body, Encoding.UTF8, "application/json");
			using (var response = await Client.SendAsync(request))
				response.EnsureSuccessStatusCode();
		}

		protected override void PerformStart()
		{
			stopped = false;
		}

		protected override void PerformStop()
		{
			stopped = true;
		}
	}
}
