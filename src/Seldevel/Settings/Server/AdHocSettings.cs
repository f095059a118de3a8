using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

using Seldevel.Common;

namespace Seldevel.Settings.Server {
    public class AdHocSettings : SettingsBase {
        public AdHocSettings() : base() { }

        /// <summary>
        /// Overrides ServerSettings.DefaultStartNewSessionsInAdhocMode if more specific ad-hoc settings apply.
        /// </summary>
        [Setting("true")]
        public bool StartNewSessionsAdHocMode { get; set; }

        /// <summary>
        /// False means when the license is changed from ad-hoc to not, deleted ad-hoc plots will be restored.
        /// </summary>
        [Setting("true")]
        public bool PersistAdHocsOverTime { get; set; }

        /// <summary>
        /// A double allows fractional minutes, so "5" is converted to 5.0.
        /// </summary>
        [Setting("5")]  //leave this as double setting even if it's silly
        public double PersistTimeThresholdMinutes { get; set; }
    }
}
