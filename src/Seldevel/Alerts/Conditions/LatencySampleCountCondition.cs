/*
 * Fails when, among the most recent SamplesToExamine valid samples, at least SamplesOver are over
 * OverMS or timed out. NewSample holds a lock on Collector.Entities and may first widen the loaded
 * range. It then walks the sample sets newest first and counts as it goes.
 */
using System;
using Seldevel.Settings;
using Seldevel.Alerts;
using System.Linq;
using Seldevel.Common;
using IxdaRex;

namespace Seldevel.Alerts.Conditions
{
	public class LatencySampleCountCondition : AlertCondition
    {

		#region ctor

		public LatencySampleCountCondition() : base()
		{ }

		#endregion ctor

		#region AlertCondition overrides

		public override string TypeID => ProductContent.Get(PhraseKey.AlertCondLatencySampleCountID);

		public override string TypeName => ProductContent.Get(PhraseKey.AlertCondLatencySampleCountName);
		#endregion AlertCondition overrides


		#region index

		[Setting(10, ProductOS.NotSpecified, true)]
		public int SamplesToExamine { get; set; }

		[Setting(5, ProductOS.NotSpecified, true)]
		public int SamplesOver { get; set; }

		[Setting(100f, ProductOS.NotSpecified, true)]
		public float OverMS { get; set; }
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
				var rightNow = DateTime.UtcNow;
				var overallStart = Collector.GetDataTemporals().Start;

				// pre-load the trace if we need to
				if ((Collector.Entities.SampleSets.Count < SamplesToExamine) && (overallStart > Collector.Entities.SampleSets.SaveStore.First()))
				{
					// Loads from five minutes before the first SaveStore entry up to now. This
					// happens only when fewer sample sets are loaded than are to be examined and
					// the overall data start is later than that entry.
					var olderLookupStart = Collector.Entities.SampleSets.SaveStore.First().Subtract(TimeSpan.FromMinutes(5));
					Collector.EnsureSampleRangeLoaded(olderLookupStart, rightNow, SamplesToExamine, int.MaxValue);
				}

				int samplesChecked = 0;
				int samplesOver = 0;
				// TakeWhile is used only for the counting done in its lambda, and Count forces the
				// walk. The walk stops after the sample that brings samplesChecked up to
				// SamplesToExamine. With 10 and 5, ten valid samples are read and five over the
				// limit fail the condition.
				Collector.Entities.SampleSets.QuoteLine.Reverse().TakeWhile(s =>
				{
					var latency = s.UpdateMemory(Host);
					// Latencies of -1 or lower are skipped as invalid unless they are a timed-out
					// reply, which counts as both checked and over.
					if (latency > -1 || NetworkSet.UpdateMemory(latency)) samplesChecked++;
					if (latency > OverMS || NetworkSet.UpdateMemory(latency)) samplesOver++;

					return samplesChecked < SamplesToExamine;
				}).Count();

				CurrentConditionState = (samplesOver >= SamplesOver) ? ConditionState.Fail : ConditionState.Pass;
			}

		}


		#endregion AlertCondition overrides

	}
}
