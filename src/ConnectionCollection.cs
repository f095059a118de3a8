/*
 * Holds message texts, update and download addresses, version and release strings, and an
 * eligibility value as plain read-write properties. The properties have no checks or behaviour of
 * their own. Callers fill the object through the setters and read it back. Every field starts
 * null, or 0 for the eligibility value.
 */
namespace IxdaRex
{
    public class ConnectionCollection
    {
        private string _validMessage;

        private string _expiredMessage;

        private string _freeMessage;

        private string _updateUrl;

        private string _downloadUrl;

        private string _newVersion;

        /// <summary>
        /// Kept as a string rather than a bool, so callers must compare or parse its text
        /// themselves.
        /// </summary>
        private string _updateNeeded;

        private string _releaseDate;

        /// <summary>
        /// Stored as a long, unlike the string fields, and nothing here fixes its unit or converts
        /// it.
        /// </summary>
        private long _eligibilityDate;

        public ConnectionCollection()
        {
        }

        public string ValidMessage
        {
            get { return this._validMessage; }
            set { this._validMessage = value; }
        }

        public string ExpiredMessage
        {
            get { return this._expiredMessage; }
            set { this._expiredMessage = value; }
        }

        public string FreeMessage
        {
            get { return this._freeMessage; }
            set { this._freeMessage = value; }
        }

        public string UpdateUrl
        {
            get { return this._updateUrl; }
            set { this._updateUrl = value; }
        }

        public string DownloadUrl
        {
            get { return this._downloadUrl; }
            set { this._downloadUrl = value; }
        }

        public string NewVersion
        {
            get { return this._newVersion; }
            set { this._newVersion = value; }
        }

        public string UpdateNeeded
        {
            get { return this._updateNeeded; }
            set { this._updateNeeded = value; }
        }

        public string ReleaseDate
        {
            get { return this._releaseDate; }
            set { this._releaseDate = value; }
        }

        public long EligibilityDate
        {
            get { return this._eligibilityDate; }
            set { this._eligibilityDate = value; }
        }
    }
}
