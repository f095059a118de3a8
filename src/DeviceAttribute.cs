/*
 * Turns a text bundle of key=value lines into typed license and device properties plus two
 * case-insensitive lookup tables. ReducePlugin creates an instance and hands the text to
 * SplitClient. SplitClient fills bundleValues from the outer lines. When two bundle keys are both
 * present, it base64-decodes one into UTF-8 response lines stored in responseValues and the other
 * into signature bytes, which it checks through ToolbarInfo.UpdateMemory. It then maps known
 * response keys onto properties, after IncreaseAddin has set the timeOffset that every
 * DisconnectLine date conversion uses. The computed properties pass these dates and
 * DateTime.UtcNow to DiskSerializer.ReduceMethod.
 */
using Seldevel.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// General container for relevant strings stored on the server. References which have default
    /// values are provided in the event they are not sent in the response.
    /// </summary>
    public class DeviceAttribute
    {
        /// <summary>
        /// Stays DateTime.MinValue on a new instance unless the response carries the expiration
        /// key, or the text came from the server, in which case SplitClient sets it to twenty years
        /// past the current UTC time.
        /// </summary>
        public DateTime Expiration {
            get;
            private set; } = DateTime.MinValue;

        public Version Version {
            get;
            private set; }

        public string BuildVersion {
            get;
            private set; }

        public string MachineSpecificID {
            get;
            private set; }

        public string[] Purchases {
            get;
            private set; }

        /// <summary>
        /// Assigned only when both the payload key and the signature key are in the bundle, so a
        /// bundle missing either one leaves the previous value, false on a new instance.
        /// </summary>
        public bool ValidSignature {
            get;
            private set; } = false;

        public DateTime RequestIssuedTime {
            get;
            private set; } = DateTime.MinValue;

        public DateTime MaintenanceExpiration {
            get;
            private set; } = DateTime.MinValue;

        /// <summary>
        /// SplitClient resets this to Unknown on every call, then casts any parsed integer straight
        /// to the enum, including integers the enum does not define.
        /// </summary>
        public LicenseStatusMode Edition {
            get;
            private set; }

        public int LicenseCount {
            get;
            private set; } = 0;

        public bool KeyOK {
            get;
            private set; } = false;

        public string LicenseKey {
            get;
            private set; }

        public string[] Groups {
            get;
            private set; }

        public string Email {
            get;
            private set; }

        public string[] Flags {
            get;
            private set; }

        public string Message {
            get;
            private set; }

        public string MaintenanceMessage {
            get;
            private set; }

        public Uri MaintenanceUrl {
            get;
            private set; }

        /// <summary>
        /// Holds the text exactly as passed to SplitClient, before the replacements; ReducePlugin
        /// turns a null input into an empty string here.
        /// </summary>
        public string OriginalSerializedBundle {
            get;
            private set; }

        /// <summary>
        /// Null when the response has no stop-date key, which makes ClearTemplate return false.
        /// </summary>
        public DateTime? StopDate {
            get;
            private set; }

        public bool IsSubscription {
            get;
            private set; } = false;

        /// <summary>
        /// SubRenew and SubTerm are only assigned while IsSubscription is true; otherwise they keep
        /// default(DateTime) or an earlier parsed value.
        /// </summary>
        public DateTime SubRenew {
            get;
            private set; }

        public DateTime SubTerm {
            get;
            private set; }

        public SubscriptionStatus SubscriptionStatus {
            get;
            private set; }

        public bool Overuse {
            get;
            private set; }

        public string OveruseMessage {
            get;
            private set; }

        public string OveruseOverride {
            get;
            private set; }

        public bool CloudConnectEnabled {
            get;
            private set; } = false;

        public bool CanOveruseOverride {
            get;
            private set; } = false;

        public string SessionID {
            get;
            private set; }

        /// <summary>
        /// Stays null when the key is absent or float.TryParse, which uses the current culture,
        /// rejects the value.
        /// </summary>
        public float? SessionTimeoutMinutes {
            get;
            private set; }

        public bool PrivacyMode {
            get;
            private set; } = false;

        /// <summary>
        /// Set by ReducePlugin only after SplitClient finishes, so it is still false while parsing
        /// runs.
        /// </summary>
        public bool FreshFromServer {
            get;
            private set; } = false;

        /// <summary>
        /// Returns the parsed response data joined back into a single string.
        /// </summary>
        /// <returns>Response data as a single string.</returns>
        public string ReduceMethod() {
            // Each responseValues entry, and no bundleValues entry, is formatted by
            // ConnectionConverter.ReduceMethod from its key, a fixed string and its value. The
            // results are joined with another fixed string in dictionary enumeration order.
            var obfuscatedString = ImageStream.ReduceMethod(3280);
            return string.Join(obfuscatedString, responseValues
                .Select(obfuscatedItem => ConnectionConverter.ReduceMethod(obfuscatedItem.Key, ImageStream.ReduceMethod(8768), obfuscatedItem.Value)).ToArray());
        }

        public void UncheckGroup() {
            // Overwrites any session ID that SplitClient parsed with ConditionStream.keywordsList.
            SessionID = ConditionStream.keywordsList;
        }

        /// <summary>
        /// Filled only from the decoded, signed payload. Keys differing only in case collide, and
        /// the Add in SplitClient throws ArgumentException on such a duplicate.
        /// </summary>
        private Dictionary<string, string> responseValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Filled from the outer lines of the text, where a later duplicate key overwrites an
        /// earlier one; it is also changed by ClearOutline and emptied again on each SplitClient
        /// call.
        /// </summary>
        private Dictionary<string, string> bundleValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the value of a formatted string entry or returns an empty string if it's not found.
        /// </summary>
        /// <param name="item"></param>
        public string UpdateMemory(string item) {
            var obfuscatedValue = string.Empty;

            // A missing key and a key present with an empty value both return an empty string, so
            // callers cannot tell them apart.
            return (responseValues.TryGetValue(item, out obfuscatedValue)) ?
                    obfuscatedValue
                    : string.Empty;
        }

        /// <summary>
        /// Gets a custom property defined by the client or an empty string if it's not found.
        /// </summary>
        /// <param name="item"></param>
        public string LoadPackage(string item) {
            var obfuscatedValue = string.Empty;

            return (bundleValues.TryGetValue(item, out obfuscatedValue)) ?
                    obfuscatedValue
                    : string.Empty;
        }

        /// <summary>
        /// Sets or adds a client-side property.
        /// </summary>
        public void ClearOutline(string item, string obfuscatedValue) {
            // The indexer adds or overwrites without throwing, but the value is lost on the next
            // SplitClient because bundleValues is cleared there.
            bundleValues[item] = obfuscatedValue;
        }

        public bool ClearTemplate {
            get {
                // Without a stop date there is nothing to pass to DiskSerializer.ReduceMethod, so
                // the result is simply false.
                if (StopDate.HasValue) {
                    return DiskSerializer.ReduceMethod(StopDate.Value, DateTime.UtcNow);
                }

                return false;
            }
        }

        public bool IncreaseActivity => DiskSerializer.ReduceMethod(SubTerm, DateTime.UtcNow);

        public bool UnregisterView {
            get {
                // Active and Failed subscriptions are judged by SubTerm, and every other status,
                // Cancelled and Terminated included, by SubRenew.
                if (SubscriptionStatus == SubscriptionStatus.Active || SubscriptionStatus == SubscriptionStatus.Failed) {
                    return DiskSerializer.ReduceMethod(SubTerm, DateTime.UtcNow);
                } else {
                    return DiskSerializer.ReduceMethod(SubRenew, DateTime.UtcNow);
                }
            }
        }

        public bool HidePage => DiskSerializer.ReduceMethod(Expiration, DateTime.UtcNow);

        /// <summary>
        /// True when the maintenance key was absent or its base64 value decoded to an empty string.
        /// </summary>
        public bool TestDirectory => string.IsNullOrEmpty(MaintenanceMessage);

        public bool LoadBitmap(DateTime time) {
            // Local and Unspecified times are converted; ToUniversalTime treats Unspecified as
            // local time.
            if (time.Kind != DateTimeKind.Utc) {
                time = time.ToUniversalTime();
            }

            return DiskSerializer.ReduceMethod(MaintenanceExpiration, time);
        }

        public void SplitClient(string text, string environmentUrl, bool isFromServer) {
            this.OriginalSerializedBundle = text;
            // Both substrings are replaced with the same string before the text is split on '\n'.
            string obfuscatedText = text.Replace(ImageStream.ReduceMethod(3231), ImageStream.ReduceMethod(3412))
                    .Replace(ImageStream.ReduceMethod(3236), ImageStream.ReduceMethod(3412));
            var obfuscatedSwitchVariable = new char[] { '\n' };
            string[] obfuscatedArray = obfuscatedText.Split(obfuscatedSwitchVariable);

            // Only the dictionaries are cleared. Properties without an else branch keep values
            // from an earlier call when a key is now missing, and PrivacyMode is never set back to
            // false.
            bundleValues.Clear();
            responseValues.Clear();
            string obfuscatedAttributeValue;
            // First: Splits the "bundle" portion of text
            foreach (var obfuscatedPair in obfuscatedArray) {
                var obfuscatedPairs = new char[] { '=' };
                // A count of 2 splits only at the first '=', so "a=b=c" gives key "a" and value
                // "b=c". Lines with no '=', empty lines included, are skipped, and outer values
                // are not trimmed.
                string[] obfuscatedPairSplit = obfuscatedPair.Split(obfuscatedPairs, 2);
                if (obfuscatedPairSplit.Length == 2) {
                    bundleValues[obfuscatedPairSplit[0]] = obfuscatedPairSplit[1];
                }
            }

            // Second: Splits the "base64EncodedResponse"
            if (bundleValues.ContainsKey(ImageStream.ReduceMethod(51833))) {
                // Both keys must be present; with only the payload key, responseValues stays
                // empty. Convert.FromBase64String throws FormatException on malformed input, which
                // aborts the whole call.
                if (bundleValues.ContainsKey(ImageStream.ReduceMethod(51840))) {
                    // Base64 and Signature
                    byte[] obfuscatedBytes = Convert.FromBase64String(bundleValues[ImageStream.ReduceMethod(51833)]);
                    var obfuscatedDecoded = System.Text.Encoding.UTF8.GetString(obfuscatedBytes);
                    byte[] obfuscatedSignature = Convert.FromBase64String(bundleValues[ImageStream.ReduceMethod(51840)]);

                    // Validates the signature
                    ValidSignature = ToolbarInfo.UpdateMemory(obfuscatedBytes, obfuscatedSignature, environmentUrl);

                    // Appends dictionary
                    obfuscatedSwitchVariable = new char[] { '\n' };
                    // The payload does not go through the earlier replacements. Empty lines are
                    // removed and each value is trimmed, which drops a trailing '\r', but keys are
                    // not trimmed and a line with no '=' gets an empty value.
                    obfuscatedArray = obfuscatedDecoded.Split(obfuscatedSwitchVariable, StringSplitOptions.RemoveEmptyEntries);
                    // Loads parts of line
                    foreach (var obfuscatedValue in obfuscatedArray) {
                        var obfuscatedPairs = new char[] { '=' };
                        string[] obfuscatedPair = obfuscatedValue.Split(obfuscatedPairs, 2);
                        if (obfuscatedPair.Length >= 1) {
                            responseValues.Add(obfuscatedPair[0], (obfuscatedPair.Length > 1) ? obfuscatedPair[1].Trim() : string.Empty);
                        }
                    }
                }
            }

            // Must come before any DisconnectLine call below, because those conversions apply the
            // offset this sets.
            IncreaseAddin(responseValues);

            // Expiration time
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51847), out obfuscatedAttributeValue)) {
                Expiration = DisconnectLine(obfuscatedAttributeValue);
            } else if (isFromServer) {
                // If the key is absent and the text is not from the server, Expiration keeps its
                // prior value.
                Expiration = DateTime.UtcNow.AddYears(20);
            }

            // Build version
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51854), out obfuscatedAttributeValue)) {
                BuildVersion = obfuscatedAttributeValue;
                // new Version throws on a malformed string such as "1" or "a.b", ending the parse
                // here.
                var obfuscatedPackageManifestVersion = new Version(obfuscatedAttributeValue);
                Version = new Version(obfuscatedPackageManifestVersion.Major, obfuscatedPackageManifestVersion.Minor, (obfuscatedPackageManifestVersion.Revision > 0) ? obfuscatedPackageManifestVersion.Revision : 0, (obfuscatedPackageManifestVersion.Build > 0) ? obfuscatedPackageManifestVersion.Build : 0);
            }

            // MachineSpecificID
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51861), out obfuscatedAttributeValue)) {
                MachineSpecificID = obfuscatedAttributeValue;
            }

            // Product purchases
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51868), out obfuscatedAttributeValue)) {
                var obfuscatedDelimiter = new char[] { ',' };
                // Splitting keeps empty and space-padded entries, so "a,,b" gives "a", "" and "b".
                Purchases = obfuscatedAttributeValue.Split(obfuscatedDelimiter);
            }

            // Time request was issued
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51887), out obfuscatedAttributeValue)) {
                RequestIssuedTime = DisconnectLine(obfuscatedAttributeValue);
            }

            // Maintenance expiration
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51894), out obfuscatedAttributeValue)) {
                MaintenanceExpiration = DisconnectLine(obfuscatedAttributeValue);
            }

            // Session ID
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(38929), out obfuscatedAttributeValue)) {
                SessionID = obfuscatedAttributeValue;
            }

            // Session timeout minutes
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51905), out obfuscatedAttributeValue)) {
                float obfuscatedTimeout = 0F;
                if (float.TryParse(obfuscatedAttributeValue, out obfuscatedTimeout)) {
                    SessionTimeoutMinutes = obfuscatedTimeout;
                }
            }

            // License Mode
            Edition = LicenseStatusMode.Unknown;
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51920), out obfuscatedAttributeValue)) {
                int obfuscatedLicenseMode = 0;
                if (int.TryParse(obfuscatedAttributeValue, out obfuscatedLicenseMode)) {
                    Edition = (LicenseStatusMode)obfuscatedLicenseMode;
                }
            }

            // License Count
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51935), out obfuscatedAttributeValue)) {
                // Unlike the other numeric fields this uses int.Parse, so a non-integer value
                // throws FormatException and stops the remaining parsing.
                LicenseCount = int.Parse(obfuscatedAttributeValue);
            }

            // Key ok
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51942), out obfuscatedAttributeValue)) {
                // Equals is an ordinal, case-sensitive match against one fixed string; any other
                // value makes KeyOK false.
                KeyOK = obfuscatedAttributeValue.Equals(ImageStream.ReduceMethod(51953));
            }

            // License key
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51956), out obfuscatedAttributeValue)) {
                LicenseKey = obfuscatedAttributeValue;
            }

            // Product groups
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51963), out obfuscatedAttributeValue)) {
                var obfuscatedGroups = new char[] { ',' };
                Groups = obfuscatedAttributeValue.Split(obfuscatedGroups);
            }

            // Email address
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(48646), out obfuscatedAttributeValue)) {
                Email = obfuscatedAttributeValue;
            }

            // Flags
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51976), out obfuscatedAttributeValue)) {
                var obfuscatedFlags = new char[] { ',' };
                Flags = obfuscatedAttributeValue.Split(obfuscatedFlags);
            } else {
                Flags = TreeNodeQueue.ReduceMethod(0);
            }

            // Message
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(51987), out obfuscatedAttributeValue)) {
                // One fixed substring becomes Environment.NewLine and another is removed.
                Message = obfuscatedAttributeValue.Replace(ImageStream.ReduceMethod(51994), Environment.NewLine).Replace(ImageStream.ReduceMethod(51999), "");
            }

            // MaintenanceMessage
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(52004), out obfuscatedAttributeValue)) {
                // The value is base64, then UTF-8. Invalid base64 throws and leaves every later
                // property unset.
                MaintenanceMessage = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(obfuscatedAttributeValue));
            }

            // MaintenanceUrl
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(52021), out obfuscatedAttributeValue)) {
                // The Uri constructor throws UriFormatException when the decoded text is not an
                // absolute URI.
                MaintenanceUrl = new Uri(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(obfuscatedAttributeValue)));
            }

            // Stop date
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(52038), out obfuscatedAttributeValue)) {
                StopDate = DisconnectLine(obfuscatedAttributeValue);
            }

            // Overuse
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(52047), out obfuscatedAttributeValue)) {
                Overuse = AspectTable.ReduceMethod(obfuscatedAttributeValue, ImageStream.ReduceMethod(51953));
            }

            // Overuse message
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(52062), out obfuscatedAttributeValue)) {
                OveruseMessage = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(obfuscatedAttributeValue));
            }

            // OveruseOverride
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(52093), out obfuscatedAttributeValue)) {
                OveruseOverride = obfuscatedAttributeValue;
                // A key present with an empty value stores "" but leaves CanOveruseOverride false.
                CanOveruseOverride = !string.IsNullOrEmpty(obfuscatedAttributeValue);
            } else {
                OveruseOverride = ConditionStream.keywordsList;
                CanOveruseOverride = false;
            }

            // Is Subscription
            if (responseValues.TryGetValue(ImageStream.ReduceMethod(52126), out obfuscatedAttributeValue)) {
                IsSubscription = obfuscatedAttributeValue.Equals(ImageStream.ReduceMethod(51953));
            } else {
                IsSubscription = false;
            }

            // For a non-subscription response SubscriptionStatus is not touched and keeps any
            // earlier value.
            if (IsSubscription) {
                if (responseValues.TryGetValue(ImageStream.ReduceMethod(52137), out obfuscatedAttributeValue)) {
                    SubRenew = DisconnectLine(obfuscatedAttributeValue);
                }

                if (responseValues.TryGetValue(ImageStream.ReduceMethod(52154), out obfuscatedAttributeValue)) {
                    SubTerm = DisconnectLine(obfuscatedAttributeValue);
                }

                // Terminated is the fallback when the status key is missing or matches none of the
                // three strings, which are compared case-insensitively.
                SubscriptionStatus = SubscriptionStatus.Terminated;
                if (responseValues.TryGetValue(ImageStream.ReduceMethod(52169), out obfuscatedAttributeValue)) {
                    if (string.Equals(obfuscatedAttributeValue, ImageStream.ReduceMethod(52188), StringComparison.OrdinalIgnoreCase)) {
                        SubscriptionStatus = SubscriptionStatus.Active;
                    } else if (string.Equals(obfuscatedAttributeValue, ImageStream.ReduceMethod(52201), StringComparison.OrdinalIgnoreCase)) {
                        SubscriptionStatus = SubscriptionStatus.Cancelled;
                    } else if (string.Equals(obfuscatedAttributeValue, ImageStream.ReduceMethod(52220), StringComparison.OrdinalIgnoreCase)) {
                        SubscriptionStatus = SubscriptionStatus.Failed;
                    }
                }
            }

            // Privacy specific
            if (Flags.Contains(ImageStream.ReduceMethod(52233))) {
                PrivacyMode = true;
            }

            // Cloud connect
            CloudConnectEnabled = Flags.Contains(ImageStream.ReduceMethod(52240));
        }

        public static DeviceAttribute ReducePlugin(string rawData, string componentPath, bool fromServer = false) {
            // An empty input yields a single empty line, so no keys are found and only the default
            // and from-server branches apply.
            if (rawData == null) {
                rawData = string.Empty;
            }

            var resp = new DeviceAttribute();
            resp.SplitClient(rawData, componentPath, fromServer);
            resp.FreshFromServer = fromServer;

            return resp;
        }

        public void IncreaseAddin(Dictionary<string, string> variables) {
            // Reset first so a missing or non-integer value means no offset; for example "-90"
            // shifts every later date by minus 90 minutes.
            timeOffset = TimeSpan.Zero;

            string text = string.Empty;
            if (variables.TryGetValue(ImageStream.ReduceMethod(52245), out text)) {
                int minutes = 0;
                if (int.TryParse(text, out minutes)) {
                    timeOffset = TimeSpan.FromMinutes(minutes);
                }
            }
        }

        public DateTime DisconnectLine(string text) {

            // ParseExact with the invariant culture throws FormatException if the text does not
            // match the fixed format exactly.
            var baseDateTime = DateTime.ParseExact(text, ImageStream.ReduceMethod(52252), System.Globalization.CultureInfo.InvariantCulture);

            baseDateTime = MenuItemManager.ReduceMethod(baseDateTime, timeOffset);

            // The ticks are kept and the kind is forced to Utc, whatever kind the parse or the
            // MenuItemManager.ReduceMethod step produced.
            return new DateTime(baseDateTime.Ticks, DateTimeKind.Utc);
        }

        /// <summary>
        /// Written only by IncreaseAddin and read only by DisconnectLine, which ties the two
        /// methods to that call order.
        /// </summary>
        private TimeSpan timeOffset;
    }
}

namespace Seldevel.Licensing
{
    /// <summary>
    /// These are mutable instance fields rather than constants, so each instance carries its own
    /// copy of the numbers.
    /// </summary>
    public class LicenseTypeShim
    {
        public int Free = 100;
        public int Standard = 1;
        public int Professional = 3;
    }

    /// <summary>
    /// The fields are not in numeric order: Cancelled is 2, Failed is 3, and ExpiredNoServer is 4.
    /// </summary>
    public class SubscriptionStatusShim
    {
        public int Terminated = 0;
        public int Active = 1;
        public int Failed = 3;
        public int Cancelled = 2;
        public int ExpiredNoServer = 4;
    }
}
