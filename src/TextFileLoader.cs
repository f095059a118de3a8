using Seldevel.Licensing;
using Seldevel.Licensing.KeyValidator;

namespace IxdaRex
{
    /// <summary>
    /// A licence key as parsed on this machine. The fields sealed inside a key need tables this
    /// program does not hold, so a key of the right form stays NotVerified until the licence
    /// server vouches for it; until then a validation error about it is fatal.
    /// </summary>
    public class TextFileLoader
    {
        private TextFileLoader()
        {
        }

        public string FormattedKey { get; private set; }

        public InvalidReason Status { get; private set; }

        public string StatusText
        {
            get
            {
                switch (Status)
                {
                case InvalidReason.None:
                    return "License OK";
                case InvalidReason.InvalidKeyString:
                    return "License Key Invalid";
                case InvalidReason.WrongProduct:
                    return "License Key Is For Another Product";
                default:
                    return "License Key Not Verified";
                }
            }
        }

        /// <summary>
        /// True when an error from the licence server must stop the key from being applied.
        /// </summary>
        public bool UpdateMemory => Status != InvalidReason.None;

        public static TextFileLoader Parse(string licenseKey)
        {
            var key = new TextFileLoader();
            string stripped = KeyFormat.Strip(licenseKey);
            if (!KeyFormat.IsWellFormed(stripped))
            {
                key.Status = InvalidReason.InvalidKeyString;
                return key;
            }
            key.FormattedKey = KeyFormat.Format(stripped);
            key.Status = InvalidReason.NotVerified;
            return key;
        }
    }
}
