/*
 * Runs a background watchdog that checks whether the invoker callback keeps running the actions it
 * is given, and reports a freeze when it does not. init creates the single instance, and its
 * constructor starts the checker loop on a long-running task. Reset stops the loop once per
 * process through static state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Seldevel.ExceptionManagement;

namespace IxdaRex
{
	public class StabilityManager
	{
		const double time = 5.0;
		const double time2 = 60.0;

		public static bool enabled = true;

		public static double watchdogTriggerSeconds = time2;

		private CancellationTokenSource cancellation_token_source = new CancellationTokenSource();
		private ManualResetEvent reset = new ManualResetEvent(false);
		private AutoResetEvent exit = new AutoResetEvent(false);
		private static bool initialized = false;
		private static bool disposed = false;

		Action<UIFrozenException> freeze_action;
		Action<Action> invoker;

		private static StabilityManager self;

		private StabilityManager(Action<Action> invoker, Action<UIFrozenException> freeze_action)
		{
			this.freeze_action = freeze_action;
			this.invoker = invoker;

			Task.Factory.StartNew(checker, TaskCreationOptions.LongRunning);
		}

		public static void initialize()
		{
			initialized = true;
		}

		public static void init(Action<Action> invoker, Action<UIFrozenException> freeze_action)
		{
			if (self == null)
				self = new StabilityManager(invoker, freeze_action);
		}

		public static void Reset()
		{
			self?.Reset(true);
		}

		~StabilityManager()
		{
			Reset(true);
		}

		private void checker()
		{
			Thread.CurrentThread.Name = "StabilityManager";

			while (!cancellation_token_source.IsCancellationRequested)
			{
				if (enabled)
				{
					invoker(ping);

					// Waits up to watchdogTriggerSeconds in total, 59 s and then 1 s more with the
					// default 60, for ping to set the event; a freeze is reported only after both
					// waits fail.
					var pinged = reset.WaitOne(TimeSpan.FromSeconds(watchdogTriggerSeconds - 1));

					if (!pinged)
					{
						pinged = reset.WaitOne(TimeSpan.FromSeconds(1));
					}

					if (!pinged)
					{
						// A call to initialize during the wait suppresses this report; the flag is
						// cleared after each cycle below.
						if (!cancellation_token_source.IsCancellationRequested && !initialized)
						{
							if (enabled)
								freeze_action(new UIFrozenException());
						}
					}
				}

				initialized = false;

				// Pauses up to 5 s between checks, or returns at once when Reset sets exit.
				// Clearing reset afterwards discards a ping that arrived late, so each cycle needs
				// a fresh one.
				exit.WaitOne(TimeSpan.FromSeconds(time));
				reset.Reset();
			}
		}

		private void Reset(bool is_destructor)
		{
			if (disposed)
				return;

			disposed = true;

			// Setting both events wakes the checker from either wait, so the loop sees the
			// cancellation and ends.
			cancellation_token_source.Cancel();
			exit.Set();
			reset.Set();
		}

		private void ping()
		{
			reset.Set();
		}
	}
}

namespace Seldevel.ExceptionManagement
{
	public class UIFrozenException : Exception
	{
		public UIFrozenException() : base(IxdaRex.PluginStringConstants.ui_frozen_message)
		{
		}
	}
}
