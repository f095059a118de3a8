using MetaUI;
using Seldevel.Settings;
using System;
using System.Linq;
using Seldevel.Common;
using IxdaRex;

namespace Seldevel.Alerts.Conditions
{
	/// <summary>
	/// This condition is satisfied when the route changes
	/// </summary>
	public class RouteChangedCondition : AlertCondition
	{

		#region ctor

		public RouteChangedCondition() : base()
		{ }

		#endregion ctor

		#region AlertCondition overrides

		public override string TypeID => ProductContent.Get(PhraseKey.AlertCondRouteChangedID);

		public override string TypeName => ProductContent.Get(PhraseKey.AlertCondRouteChangedName);
		#endregion AlertCondition overrides


		#region settings

		/// <summary>
		/// pattern to wildcard matched against IP addresses
		/// </summary>
		[Setting]
		public string RouteMask { get; set; }

		#endregion settings

		#region state

		[MetaSettingIgnore]
		public PartitionEventArgs PreviousRoute { get; set; }
		#endregion state


		#region AlertCondition overrides

		protected override void PerformStart()
		{
			
		}

		protected override void PerformStop()
		{
		}

		/// <summary>
		/// Fails when the route differs from the last one seen and adds a host, optionally only one
		/// not matching RouteMask.
		/// </summary>
		public override void NewSample(float sample, DateTime timeStamp)
		{
			WCMatcher mask = null;

			if (!string.IsNullOrEmpty(RouteMask))
				mask = WCMatcher.ParseMask(RouteMask);

			// this is the trace thread (call it GUI)
			lock (Collector.Entities)
			{
				// Samples without a stored iteration or a traced route are ignored and leave the
				// state unchanged.
				if (!Collector.Entities.SampleSets.TryGetValue(timeStamp, out MenuList iteration))
					return;

				var route = Collector.Entities.Routes.LoadBitmap(iteration.ReduceMethod, out bool foundRoute);

				if (!foundRoute)//if this ever goes off that means that we are looking for a route that hasn't been traced
					return;

				// The first sample only records the route; comparison is by reference, so an equal
				// but separate route object is still examined host by host.
				if(PreviousRoute == null || PreviousRoute == iteration.ReduceMethod)//if PreviousRoute is null or the route pointers are equal then there is not change thus condition circumstance doesn't apply
				{
					CurrentConditionState = ConditionState.Pass;
					PreviousRoute = iteration.ReduceMethod;
					return;
				}

				// Hosts already in the previous route are ignored; only new hosts can trigger a
				// failure.
				foreach (var host in iteration.ReduceMethod.Hosts)
					if (PreviousRoute.Hosts.Contains(host)) continue;
					else if (mask != null)
					{
						CurrentConditionState =
							mask.Match(host.Value.IPAddress) ? ConditionState.Pass : ConditionState.Fail;
						// A new host matching the mask keeps the condition passing and the scan
						// goes on; PreviousRoute is not updated in that case.
						if (CurrentConditionState != ConditionState.Fail) continue;
						PreviousRoute = iteration.ReduceMethod;
						return;
					}
					else
					{
						PreviousRoute = iteration.ReduceMethod;
						CurrentConditionState = ConditionState.Fail;
						return;
					}

				CurrentConditionState = ConditionState.Pass;
			}

		}
		#endregion AlertCondition overrides

	}
}
