namespace IxdaRex
{
    /// <summary>
    /// Default addresses of the program's servers. The licence engine's address has no default
    /// here: it comes from the overrides file ("desComNickname"), and without it no licence
    /// request can be made, which counts as a failed request. The licence-key link has none
    /// either.
    /// </summary>
    public static class OptionsManager
    {
        public static string versionLength;

        public static string pathHandle;

        /// <summary>
        /// The version-check server's default, none here: AddinTable reads its address from the
        /// overrides file.
        /// </summary>
        public static string nextVariable;
    }
}
