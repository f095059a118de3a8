using System.Linq;

namespace Seldevel.Licensing.KeyValidator
{
    /// <summary>
    /// The written form of a licence key: 16 letters or digits, shown in groups of four. Only the
    /// form is checked here; what a key entitles to is for the licence server to say.
    /// </summary>
    public static class KeyFormat
    {
        public const int KeyLength = 16;

        /// <summary>
        /// The key's letters and digits in upper case, without separators.
        /// </summary>
        public static string Strip(string licenseKey)
        {
            licenseKey = licenseKey == null ? string.Empty : licenseKey.Trim().ToUpper();
            return new string(licenseKey.Where(c => char.IsLetterOrDigit(c)).ToArray());
        }

        public static bool IsWellFormed(string stripped)
        {
            return stripped != null && stripped.Length == KeyLength;
        }

        public static string Format(string stripped)
        {
            return stripped.Insert(4, "-").Insert(9, "-").Insert(14, "-");
        }
    }
}
