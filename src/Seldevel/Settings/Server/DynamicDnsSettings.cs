using Seldevel.Common;

namespace Seldevel.Settings.Server {
    /// <summary>
    /// Whether the server resolves its targets' names anew (DynamicDnsMode: 0 Off, 1 Auto).
    /// </summary>
    public class DynamicDnsSettings : SettingsBase {
        public DynamicDnsSettings() : base() { }

        [Setting("0")]
        public int UpdateMode { get; set; }
    }
}
