/*
 * Holds one collector's schedule entry: when it is due, in ticks, and its trace interval, last hop
 * count, start flag and pause threshold. DiskDictionary keeps these entries sorted by When. When
 * an entry fires, it calls ClearTextFile, which forwards the given interval, the start flag and
 * the threshold to Callback. Callback must be set before that call.
 */
using System;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
	public class DeploymentManager
	{
		private long  when;
		private DateTime forcePausedThreshold;
		private Action<TimeSpan, bool, DateTime> callback;
		private string collectorId;
		private TimeSpan traceInterval;

		private int mostRecentHopCount;
		private bool isStartTrace;

		public long When
		{
			get => when;
			set => when = value;
		}

		public DateTime ForcePausedTreshold
		{
			get => forcePausedThreshold;
			set => forcePausedThreshold = value;
		}

		public Action<TimeSpan, bool, DateTime> Callback
		{
			// The getter is private, so the callback can only be set from outside and is read only
			// by ClearTextFile.
			private get => callback;
			set => callback = value;
		}

		public string CollectorID
		{
			get => collectorId;
			set => collectorId = value;
		}

		public TimeSpan TraceInterval
		{
			get => traceInterval;
			set => traceInterval = value;
		}

		public int MostRecentHopCount
		{
			get => mostRecentHopCount;
			set => mostRecentHopCount = value;
		}

		public bool IsStartTrace
		{
			get => isStartTrace;
			set => isStartTrace = value;
		}

		public void ClearTextFile(TimeSpan interval)
		{
			Callback(interval , IsStartTrace , ForcePausedTreshold);
		}
	}
} 
