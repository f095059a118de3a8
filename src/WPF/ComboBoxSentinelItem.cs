using Seldevel.Controller;

namespace IxdaRex.WPF
{
    /// <summary>
    /// An entry of a sentinel picker (MainWindow.bsr, the control panel's sentinel combo): a
    /// sentinel, the local engine (no sentinel), or the entry that adds a new sentinel.
    /// </summary>
    public class ComboBoxSentinelItem
    {
        public enum ComboBoxItemPurpose
        {
            Sentinel,
            AddANewSentinel
        }

        /// <summary>
        /// Null for the local engine and for the entry that adds a sentinel.
        /// </summary>
        public ClientSentinelInfo SentinelInfo { get; set; }

        public ComboBoxItemPurpose Purpose { get; set; }

        public override string ToString()
        {
            return SentinelInfo?.Name ?? string.Empty;
        }
    }
}
