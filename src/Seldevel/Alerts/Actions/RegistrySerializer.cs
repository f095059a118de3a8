using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;

namespace Seldevel.Alerts.Actions
{
	/// <summary>
	/// The e-mail send queue: one worker thread sends each queued e-mail action; one that fails is
	/// tried again after its RetrySeconds until it is sent or taken off the queue.
	/// </summary>
	internal class RegistrySerializer
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		private readonly List<SendEmail> queue = new List<SendEmail>();
		private readonly AutoResetEvent queueChanged = new AutoResetEvent(false);

		public RegistrySerializer()
		{
			new Thread(Run) { IsBackground = true, Name = "Alert e-mail" }.Start();
		}

		/// <summary>
		/// Queues an e-mail to be sent now; one already waiting is not queued twice.
		/// </summary>
		public void UncheckGroup(SendEmail email)
		{
			lock (queue)
			{
				email._nextRetry = DateTime.MinValue;
				if (!queue.Contains(email))
					queue.Add(email);
			}
			queueChanged.Set();
		}

		/// <summary>
		/// Takes an e-mail off the queue, sent or not.
		/// </summary>
		public void UpdateMemory(SendEmail email)
		{
			lock (queue)
				queue.Remove(email);
		}

		private void Run()
		{
			while (true)
			{
				List<SendEmail> due;
				TimeSpan wait;
				lock (queue)
				{
					var now = DateTime.UtcNow;
					due = queue.Where(e => e._nextRetry <= now).ToList();
					wait = queue.Count == due.Count ? Timeout.InfiniteTimeSpan
						: queue.Where(e => e._nextRetry > now).Min(e => e._nextRetry) - now;
				}

				foreach (var email in due)
				{
					try
					{
						email.SendEmailAsync().Wait();
						UpdateMemory(email);
					}
					catch (Exception e)
					{
						while (e.InnerException != null)
							e = e.InnerException;
						Log.Warn("Alert e-mail to {0} failed, retrying in {1} s: {2}", email.SendEmailTo, email.RetrySeconds, e.Message);
						lock (queue)
							email._nextRetry = DateTime.UtcNow.AddSeconds(email.RetrySeconds);
					}
				}

				if (due.Count == 0)
					queueChanged.WaitOne(wait);
			}
		}
	}
}
