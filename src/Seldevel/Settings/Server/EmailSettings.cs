using Seldevel.Common;

namespace Seldevel.Settings.Server {
    /// <summary>
    /// The mail server alert e-mails are sent through, and the address they come from.
    /// </summary>
    public class EmailSettings : SettingsBase {
        public EmailSettings() : base() { }

        [Setting]
        public string ReturnAddress { get; set; }

        [Setting]
        public string SmtpServer { get; set; }

        [Setting("25")]
        public int ServerPort { get; set; }

        [Setting("true")]
        public bool UseStartTls { get; set; }

        [Setting("false")]
        public bool UseSmtpAuth { get; set; }

        [Setting]
        public string SmtpServerUsername { get; set; }

        [Setting]
        public string SmtpServerPassword { get; set; }
    }
}
