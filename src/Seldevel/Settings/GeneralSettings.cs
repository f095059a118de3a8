/*
 * Application-wide client options, each declared with a Setting attribute, plus a Changed event.
 * CopyFrom runs the base copy and then BroadcastChange, so subscribers react once, after all
 * values have been taken from the source. Handlers are added and removed with a lock-free
 * compare-exchange loop.
 */
using System;
using System.Threading;
using IxdaRex;
using Seldevel.Common;

namespace Seldevel.Settings
{
	public class GeneralSettings : SettingsBase
	{
		private GeneralSettingsChangedHandler _changed;

		[Setting(5, ProductOS.NotSpecified, true)]
		public int ShowWelcomeScreen { get; set; }

		[Setting]
		public bool IconInToolTray { get; set; }

		[Setting]
		public bool LoadLastSessionOnOpen { get; set; }

		[Setting(true, ProductOS.NotSpecified, true)]
		public bool ShowRoundTripTimeRow { get; set; }

		[Setting]
		public bool MinimizeWhenWindowClosed { get; set; }

		[Setting]
		public bool IncludeSettingsNameInTargetDesc { get; set; }

		[Setting]
		public bool AutoShowFinalDestOnDefaultSummary { get; set; }

		[Setting]
		public bool AutoShowTimelineGraphsForTargetsOnSummary { get; set; }

		[Setting(DefaultValue = false)]
		public bool ForceRunAsService { get; set; }

		[Setting(DefaultValue = false)]
		public bool ConnectionTesting { get; set; }

		[Setting(DefaultValue = null)]
		public DateTime HideMaintReminderTill { get; set; }

		[Setting(DefaultValue = 70)]
		public int TimeGraphHeight { get; set; }

		public event GeneralSettingsChangedHandler Changed
		{
			add
			{
				GeneralSettingsChangedHandler generalSettingsChangedHandler = _changed;
				GeneralSettingsChangedHandler generalSettingsChangedHandler2;
				// Retries until _changed is swapped from the snapshot to the combined list. If
				// another thread changed it meanwhile, CompareExchange returns a different
				// reference and the loop tries again with that one.
				do
				{
					generalSettingsChangedHandler2 = generalSettingsChangedHandler;
					GeneralSettingsChangedHandler value2 = AddinService.ReduceMethod(Delegate.Combine(generalSettingsChangedHandler2, value));
					generalSettingsChangedHandler = Interlocked.CompareExchange(ref _changed, value2, generalSettingsChangedHandler2);
				}
				while ((object)generalSettingsChangedHandler != generalSettingsChangedHandler2);
			}
			remove
			{
				GeneralSettingsChangedHandler generalSettingsChangedHandler = _changed;
				GeneralSettingsChangedHandler generalSettingsChangedHandler2;
				// Mirrors add, using Delegate.Remove; a handler that is not present leaves the
				// list unchanged.
				do
				{
					generalSettingsChangedHandler2 = generalSettingsChangedHandler;
					GeneralSettingsChangedHandler value2 = AddinService.ReduceMethod(Delegate.Remove(generalSettingsChangedHandler2, value));
					generalSettingsChangedHandler = Interlocked.CompareExchange(ref _changed, value2, generalSettingsChangedHandler2);
				}
				while ((object)generalSettingsChangedHandler != generalSettingsChangedHandler2);
			}
		}

		/// <summary>
		/// Returns a new instance each call, so callers may change it without affecting anyone
		/// else.
		/// </summary>
		public static GeneralSettings GetDefaults()
		{
			return new GeneralSettings();
		}

		public void BroadcastChange()
		{
			// The field is copied to a local first, so if another thread removes the last handler
			// between the null check and the call, there is still something to invoke.
			GeneralSettingsChangedHandler generalSettingsChangedHandler = _changed;
			if (generalSettingsChangedHandler != null)
			{
				generalSettingsChangedHandler(this);
			}
		}

		public override void CopyFrom(SettingsBase copyFrom)
		{
			base.CopyFrom(copyFrom);
			BroadcastChange();
		}
	}
}
