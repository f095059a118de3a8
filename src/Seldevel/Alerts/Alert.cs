using System;
using System.Collections.Generic;
using System.Linq;
using IxdaRex;
using Seldevel.Model;

namespace Seldevel.Alerts
{
	/// <summary>
	/// An alert built for one host: each sample goes to the condition, and each state the
	/// condition reports fires the actions whose trigger matches it.
	/// </summary>
	public class Alert
	{
		private const int HistoryLength = 10;

		private readonly List<Tuple<DateTime, float>> history = new List<Tuple<DateTime, float>>();
		private ConditionState previousState = ConditionState.Unknown;
		private ITraceEventArgs currentTrace;

		public int AlertID { get; set; }

		public string Name { get; set; }

		public AlertCondition Condition { get; set; }

		public List<AlertAction> Actions { get; set; }

		/// <summary>
		/// The session and host this alert was built for.
		/// </summary>
		public string SessionID { get; set; }

		public int HostID { get; set; }

		public string CollectorID { get; set; }

		public event AlertActionFiredDelegate AlertActionFired;

		public event AlertActionStoppedDelegate AlertActionStopped;

		public event AlertLogEventDelegate AlertLogEvent;

		public void Start()
		{
			Condition.ConditionStateChanged += OnConditionStateChanged;
			Condition.Start();
			foreach (var action in Actions)
			{
				action.Alert = this;
				action.Start();
			}
		}

		public void Stop()
		{
			Condition.ConditionStateChanged -= OnConditionStateChanged;
			Condition.Stop();
			foreach (var action in Actions)
			{
				action.Stop();
				AlertActionStopped?.Invoke(this, action);
			}
		}

		/// <summary>
		/// Feeds one finished trace to the condition.
		/// </summary>
		public void NewSample(float sample, DateTime timeStamp, ITraceEventArgs traceEventArgs)
		{
			lock (history)
			{
				history.Add(Tuple.Create(timeStamp, sample));
				if (history.Count > HistoryLength)
					history.RemoveAt(0);
			}
			currentTrace = traceEventArgs;
			try
			{
				Condition.NewSample(sample, timeStamp);
			}
			catch (Exception e)
			{
				AlertLogEvent?.Invoke(this, null, e.Message);
			}
		}

		/// <summary>
		/// The last samples, one line each, oldest first.
		/// </summary>
		public string GetHistoryData()
		{
			lock (history)
				return string.Join(Environment.NewLine, history.Select(h => string.Format("{0:u}  {1}", h.Item1,
					NetworkSet.UpdateMemory(h.Item2) ? "no reply" : h.Item2 < 0 ? "-" : h.Item2 + " ms")));
		}

		/// <summary>
		/// A state counts as changed when it differs from the last one; the first state counts as
		/// a change only when it is a failure, so an alert does not end before it has started.
		/// </summary>
		private void OnConditionStateChanged(ConditionState state)
		{
			bool didChange = previousState == ConditionState.Unknown ? state == ConditionState.Fail : state != previousState;
			previousState = state;

			foreach (var action in Actions.Where(a => a.StateTrigger.Matches(state, didChange)).ToList())
				AlertActionFired?.Invoke(this, action, Condition, state, didChange, currentTrace);
		}

		public static ConditionTriggeredState ToTriggeredState(ConditionState state, bool didChange)
		{
			if (state == ConditionState.Fail)
				return didChange ? ConditionTriggeredState.FailChanged : ConditionTriggeredState.FailUnchanged;
			return didChange ? ConditionTriggeredState.PassChanged : ConditionTriggeredState.PassUnchanged;
		}
	}
}
