/*
 * Decides pass or fail from how much time, in a trailing window ending at the current UTC time,
 * was spent over a latency limit. Each NewSample call takes a lock on Collector.Entities and scans
 * the sample sets from newest back to the window start. It adds up the time covered by samples
 * that are over the limit or timed out, and compares that sum with PercentOver of the window
 * length.
 */
using Seldevel.Settings;
using System;
using IxdaRex;
using Seldevel.Common;

namespace Seldevel.Alerts.Conditions
{
	public class LatencyOverTimeCondition : AlertCondition
	{
		
		#region ctor

		public LatencyOverTimeCondition() : base()
		{ }

		#endregion ctor

		#region AlertCondition overrides

		public override string TypeID => ProductContent.Get(PhraseKey.AlertCondLatencyOverTimeID);

		public override string TypeName => ProductContent.Get(PhraseKey.AlertCondLatencyOverTimeName);
		#endregion AlertCondition overrides


		#region index

		/// <summary>
		/// Window length in seconds. It is measured back from DateTime.UtcNow, not from the
		/// timestamp passed to NewSample.
		/// </summary>
		[Setting(600, ProductOS.NotSpecified, true)]
		public double SecondsToExamine { get; set; }

		[Setting(250, ProductOS.NotSpecified, true)]
		public float OverMS { get; set; }

		/// <summary>
		/// A share of the window's duration, not of the sample count. With a 600 s window and 5,
		/// over-limit time must reach 30 s to fail.
		/// </summary>
		[Setting(5, ProductOS.NotSpecified, true)]
		public float PercentOver { get; set; }
		#endregion index

		#region state

		#endregion state

		#region AlertCondition overrides

		protected override void PerformStart() { }

		protected override void PerformStop() { }

		public override void NewSample(float sample, DateTime timeStamp)
		{
			// this is the trace thread (call it GUI)
			lock (Collector.Entities)
			{
				var examineSpan = TimeSpan.FromSeconds(SecondsToExamine);

				var rightNow = DateTime.UtcNow;
				var examineStart = rightNow.Subtract(examineSpan);

				Collector.EnsureSampleRangeLoaded(examineStart, rightNow, 2, int.MaxValue);

				var totalExamineTime = TimeSpan.Zero;

				int samplesChecked = 0;

				for (var i = Collector.Entities.SampleSets.Count - 1; i >= 0; --i)
				{
					samplesChecked++;

					var iteration = Collector.Entities.SampleSets.QuoteLine[i];

					if (iteration.TraceDatime < examineStart)
						break;

					var latency = iteration.UpdateMemory(Host);

					// A timed-out reply counts as over the limit even though it is not compared
					// numerically.
					if (!(latency > OverMS) && !NetworkSet.UpdateMemory(latency))
						//latency is under limit or is not applicable to the alert condition, does not count toward condition
						continue;

					var intervalThisSample = TimeSpan.Zero;
					// Each sample is charged the gap since the sample before it. A start-of-trace
					// sample, or the oldest one loaded, has no usable predecessor, so its own
					// TraceInterval is used instead.
					if (iteration.IsStartTrace || i == 0)
						intervalThisSample = iteration.TraceInterval;
					else
						intervalThisSample = iteration.TraceDatime.Subtract(Collector.Entities.SampleSets.QuoteLine[i - 1].TraceDatime);

					var intervalToEnd = iteration.TraceDatime.Subtract(examineStart);
					// Clamps the interval so no time before the window start is counted. A sample
					// 10 s after the start with a 25 s gap adds only 10 s.
					if (intervalThisSample > intervalToEnd)
						intervalThisSample = intervalToEnd;

					if (intervalThisSample > TimeSpan.Zero)
						totalExamineTime = totalExamineTime.Add(intervalThisSample);
				}

				var overThreshold = TimeSpan.FromMilliseconds(examineSpan.TotalMilliseconds * (PercentOver / 100.0));

				CurrentConditionState = (totalExamineTime >= overThreshold)? ConditionState.Fail: ConditionState.Pass;
			}

		}


		#endregion AlertCondition overrides

	}
}
