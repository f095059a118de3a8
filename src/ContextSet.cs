/*
 * Holds the version-check JSON: three license-dependent messages, download data, version fields,
 * and EligibilityDate as a number scaled by 1000 before use.
 */
namespace IxdaRex
{
    public class ContextSet
    {
        public string ValidMessage { get; set; }

        public string ExpiredMessage { get; set; }

        public string FreeMessage { get; set; }

        public string UpdateUrl { get; set; }

        public string DownloadUrl { get; set; }

        public string NewVersion { get; set; }

        public string UpdateNeeded { get; set; }

        public string ReleaseDate { get; set; }

        public long EligibilityDate { get; set; }
    }
}
