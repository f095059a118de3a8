/*
 * Settings shared between a configuration and its display: a description and warn and critical
 * latency thresholds whose attributes declare 100 and 200 as defaults.
 */
using Seldevel.Common;
using Remoting;

namespace Seldevel.Settings
{
	[ConstructClass(ConstructType.All)]
	public class SharedConfiguration : SettingsBase, ISharedSettings
	{
		[Setting]
		public string Description { get; set; }

		[Setting(100, ProductOS.NotSpecified, true)]
		public int LatencyLevelWarn { get; set; }

		[Setting(200, ProductOS.NotSpecified, true)]
		public int LatencyLevelCritical { get; set; }
	}
}
