/*
 * Fails when the route of the sample at the given timestamp passes through a listed address. That
 * is a hop equal to UserEnteredIP or, when AlertIPMask is set, a hop matching that wildcard mask.
 * Both are parsed again on every NewSample call, before the lock on Collector.Entities is taken.
 */
using Seldevel.Settings;
using System;
using System.Net;
using Seldevel.Common;
using System.Linq;
using IxdaRex;

namespace Seldevel.Alerts.Conditions
{
	public class RouteHasIPCondition : AlertCondition
	{

		#region ctor

		public RouteHasIPCondition() : base()
		{ }

		#endregion ctor

		#region AlertCondition overrides

		public override string TypeID => ProductContent.Get(PhraseKey.AlertCondRouteHasIpID);

		public override string TypeName => ProductContent.Get(PhraseKey.AlertCondRouteHasIpName);
		#endregion AlertCondition overrides


		#region settings

		[Setting("203.0.113.1", ProductOS.NotSpecified, true)]
		public string UserEnteredIP { get; set; }

		/// <summary>
		/// pattern to wildcard matched against IP addresses
		/// </summary>
		[Setting]
		public string AlertIPMask { get; set; }
		#endregion settings

		#region AlertCondition overrides

		protected override void PerformStart()	{ }

		protected override void PerformStop()	{ }

		public override void NewSample(float sample, DateTime timeStamp)
		{
			// IPAddress.Parse throws FormatException on text that is not an address. An empty
			// setting leaves ipForAlert null, and Equals with null is false, so only the mask can
			// then fail the condition.
			IPAddress ipForAlert = string.IsNullOrEmpty(UserEnteredIP) ? null : IPAddress.Parse(UserEnteredIP);

			WCMatcher mask = null;
			if(!string.IsNullOrEmpty(AlertIPMask))
				mask = WCMatcher.ParseMask(AlertIPMask);

			// this is the trace thread (call it GUI)
			lock (Collector.Entities)
			{
				// If there is no sample at exactly this timestamp, or no indexed route, the method
				// returns early and the previous state stays.
				if (!Collector.Entities.SampleSets.TryGetValue(timeStamp, out MenuList iteration))
					return;

				Collector.Entities.Routes.LoadBitmap(iteration.ReduceMethod, out bool foundRoute);
				if (!foundRoute) // if the route for the sample is not indexable, there is something wrong
					return;

				if (mask != null)
					CurrentConditionState = (iteration.ReduceMethod.Hosts.Values.Any(s =>
						mask.Match(s.IPAddress) || s.IPAddress.Equals(ipForAlert)))
						? ConditionState.Fail
						: ConditionState.Pass;
				else
					CurrentConditionState = (iteration.ReduceMethod.Hosts.Values.Any(s => s.IPAddress.Equals(ipForAlert)))
						? ConditionState.Fail
						: ConditionState.Pass;
			}

		}
		#endregion AlertCondition overrides

	}
}
