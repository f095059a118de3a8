/*
 * Graph display options for one configuration, most with attribute defaults. The latency
 * thresholds are not stored here; they are read and written through the owning configuration's
 * shared settings. CopyFrom runs the base copy, then the threshold copy, then BroadcastChange, so
 * listeners see the final values. The Changed accessors update the handler list in a
 * compare-exchange retry loop, so concurrent add and remove calls do not lose each other's
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MetaUI;
using IxdaRex;
using Seldevel.Common;

namespace Seldevel.Settings
{
	public class DisplaySettings : SettingsBase
	{
		/// <summary>
		/// Backing delegate for Changed; it is null while nobody is subscribed.
		/// </summary>
		private DisplaySettingsChangedHandler _changed;

		private bool _firstCopy;

		[MetaSettingIgnore]
		public BaseConfiguration BaseConfiguration { get; set; }

		[Setting(true, ProductOS.NotSpecified, true)]
		public bool DrawLineToShowMinMaxRange { get; set; }

		[Setting(true, ProductOS.NotSpecified, true)]
		public bool ShowJitterGraphs { get; set; }

		[Setting(30, ProductOS.NotSpecified, true)]
		public int JitterGraphHeight { get; set; }

		[Setting(90, ProductOS.NotSpecified, true)]
		public int JitterHideHeight { get; set; }

		[Setting(60, ProductOS.NotSpecified, true)]
		public int ScaleJitterMS { get; set; }

		[Setting(35, ProductOS.NotSpecified, true)]
		public int JitterGraphTargetLine { get; set; }

		[Setting(-2, ProductOS.NotSpecified, true)]
		public int ScaleSampleTimesMS { get; set; }

		[Setting(135, ProductOS.NotSpecified, true)]
		public int TimeGraphHeight { get; set; }

		[Setting(true, ProductOS.NotSpecified, true)]
		public bool ShowLatencyLines { get; set; }

		[Setting(true, ProductOS.NotSpecified, true)]
		public bool ShowLatencyRanges { get; set; }

		[Setting(typeof(TimeSpan), "0:00:10:00.0")]
		public TimeSpan GraphPeriod { get; set; }

		[Setting(typeof(TimeSpan), "0:00:01:00.0", CanCopy = false)]
		public TimeSpan FocusPeriod { get; set; }

		[Setting(true, ProductOS.NotSpecified, true)]
		public bool GraphPacketLoss { get; set; }

		[Setting(30, ProductOS.NotSpecified, true)]
		public int LostPacketPc { get; set; }

		[MetaSettingIgnore]
		public int LatencyLevelWarn
		{
			get
			{
				// The owner's Shared never returns null, so this getter and the setter below throw
				// only when BaseConfiguration is null.
				return BaseConfiguration.Shared.LatencyLevelWarn;
			}
			set
			{
				BaseConfiguration.Shared.LatencyLevelWarn = value;
			}
		}

		[MetaSettingIgnore]
		public int LatencyLevelCritical
		{
			get
			{
				return BaseConfiguration.Shared.LatencyLevelCritical;
			}
			set
			{
				BaseConfiguration.Shared.LatencyLevelCritical = value;
			}
		}

		/// <summary>
		/// Carries no Setting attribute, unlike its neighbours; the constructor starts it as an
		/// empty list.
		/// </summary>
		public List<string> TargetNames { get; set; }

		public DisplaySettings(BaseConfiguration BaseSettings)
		{
			BaseConfiguration = BaseSettings;
			TargetNames = new List<string>();
		}

		public event DisplaySettingsChangedHandler Changed
		{
			add
			{
				DisplaySettingsChangedHandler displaySettingsChangedHandler = _changed;
				DisplaySettingsChangedHandler displaySettingsChangedHandler2;
				// Takes the current list and builds a combined copy. The copy is stored only if
				// _changed still holds the list that was read; otherwise the loop retries with the
				// newer list. Delegates are immutable, so lists already handed out never change.
				do
				{
					displaySettingsChangedHandler2 = displaySettingsChangedHandler;
					DisplaySettingsChangedHandler value2 = BookmarkLoader.ReduceMethod(Delegate.Combine(displaySettingsChangedHandler2, value));
					displaySettingsChangedHandler = Interlocked.CompareExchange(ref _changed, value2, displaySettingsChangedHandler2);
				}
				while ((object)displaySettingsChangedHandler != displaySettingsChangedHandler2);
			}
			remove
			{
				DisplaySettingsChangedHandler displaySettingsChangedHandler = _changed;
				DisplaySettingsChangedHandler displaySettingsChangedHandler2;
				// Same retry loop as add, using Delegate.Remove. Removing a handler that was never
				// subscribed leaves the list as it was.
				do
				{
					displaySettingsChangedHandler2 = displaySettingsChangedHandler;
					DisplaySettingsChangedHandler value2 = BookmarkLoader.ReduceMethod(Delegate.Remove(displaySettingsChangedHandler2, value));
					displaySettingsChangedHandler = Interlocked.CompareExchange(ref _changed, value2, displaySettingsChangedHandler2);
				}
				while ((object)displaySettingsChangedHandler != displaySettingsChangedHandler2);
			}
		}

		public static DisplaySettings GetDefaults()
		{
			// The defaults get a throwaway BaseConfiguration, so their latency thresholds act on a
			// private SharedConfiguration that no real configuration shares.
			return new DisplaySettings(new BaseConfiguration());
		}

		/// <summary>
		/// Invokes the subscribed handlers in order, passing this instance; with no subscribers it
		/// does nothing.
		/// </summary>
		public void BroadcastChange()
		{
			if (_changed != null)
			{
				_changed(this);
			}
		}

		public override void CopyFrom(SettingsBase copyFrom)
		{
			// The base copy runs first, so the broadcast at the end reflects every copied
			// property.
			base.CopyFrom(copyFrom);
			if (_firstCopy)
			{
				FocusPeriod = LineList.ReduceMethod(copyFrom).FocusPeriod;
				_firstCopy = false;
			}
			// The owner reference is kept; the source's threshold values are copied into this
			// configuration's shared settings.
			LatencyLevelWarn = LineList.ReduceMethod(copyFrom).LatencyLevelWarn;
			LatencyLevelCritical = LineList.ReduceMethod(copyFrom).LatencyLevelCritical;
			BroadcastChange();
		}
	}
}
