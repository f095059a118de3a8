namespace Remoting
{
    // Information about the remoting API
    public class APIInfo
    {
        public string AppVersion; // version of the software which uses this library
        public string Description; // additional description of the API
        public int APIVersion; // api version number for current software
        public int LowestAPIVersion; // lowest supported api version

        /// <summary>
        /// Description starts empty rather than null so it always serializes as a value.
        /// </summary>
        public APIInfo(string appVersion, int apiVersion, int lowestAPIVersion)
        {
            this.AppVersion = appVersion;
            this.APIVersion = apiVersion;
            this.LowestAPIVersion = lowestAPIVersion;
            this.Description = string.Empty;
        }
    }
}
