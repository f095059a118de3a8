/*
 * Holds one license record: the license text, two colon-separated identity parts, a version value
 * and a status mode, and converts it to and from key/value text. A record is built either at once
 * by SplitClient from key/value text, or in steps: ReduceMethod fills the identity parts,
 * ClearTemplate sets the license text, and IncreaseActivity applies a Base64 payload that can
 * update the version and mode. LoadBitmap writes every field as lines of text, while
 * UnregisterView writes a smaller set as Base64.
 */
using System;
using System.Text;

namespace IxdaRex
{
    public class ControlTable : IEquatable<ControlTable>
    {
        private const int keywordsList = 1;

        public string licenseText;
        public string pathHandle;
        public string userData;
        public string versionLength;
        public Seldevel.Licensing.LicenseStatusMode statusMode;

        public Seldevel.Licensing.LicenseStatusMode DesiredEffectiveMode
        {
            get { return statusMode; }
            set { statusMode = value; }
        }

        public ControlTable()
        {
        }

        /// <summary>
        /// Splits on ':' and drops empty pieces, so "a:b" and "a::b" both give userData "a" and
        /// pathHandle "b". Pieces after the second are ignored. If MenuConverter.ReduceMethod gives
        /// less than 2 for the parts, both fields stay as they were. A null line throws at Split.
        /// </summary>
        public void ReduceMethod(string keywordsList)
        {
            string line = keywordsList;

            char[] separators = DiskCollection.ReduceMethod(1);
            // Only the first slot is set to ':'; any other slots from DiskCollection.ReduceMethod
            // keep what it put there.
            separators[0] = ':';
            string[] parts = line.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            if (MenuConverter.ReduceMethod(parts) >= 2)
            {
                pathHandle = parts[1];
                userData = parts[0];
            }
        }

        public string UncheckGroup()
        {
            return string.Format(ImageStream.ReduceMethod(48580), userData, pathHandle);
        }

        /// <summary>
        /// LoadPackage and ClearOutline dereference licenseText, so they need this to be true
        /// first.
        /// </summary>
        public bool UpdateMemory => !string.IsNullOrEmpty(licenseText);

        public string LoadPackage()
        {
            // The start is 4 characters past the first marker. The second value is passed to
            // Substring as a length, not as an end index.
            int contentStart = (licenseText.IndexOf(ImageStream.ReduceMethod(48595)) + 4);
            int contentEnd = licenseText.IndexOf(ImageStream.ReduceMethod(48604)) - 4;
            var output = licenseText.Substring(contentStart, contentEnd);
            return output.Replace(ImageStream.ReduceMethod(3412), "");
        }

        public string ClearOutline()
        {
            // Returns everything from 4 characters past the marker to the end, with the same
            // string removed as in LoadPackage.
            int contentStart = (licenseText.IndexOf(ImageStream.ReduceMethod(48604)) + 4);
            var output = licenseText.Substring(contentStart);
            return output.Replace(ImageStream.ReduceMethod(3412), "");
        }

        /// <summary>
        /// If either argument is null or empty, both are ignored and licenseText becomes
        /// ConditionStream.keywordsList.
        /// </summary>
        public void ClearTemplate(string publicDescription, string reason)
        {
            if (!string.IsNullOrEmpty(publicDescription) && !string.IsNullOrEmpty(reason))
                licenseText = string.Format(ImageStream.ReduceMethod(48613), publicDescription, reason);
            else
                licenseText = ConditionStream.keywordsList;
        }

        /// <summary>
        /// Null or empty input changes nothing. Text that is not valid Base64 makes
        /// FromBase64String throw.
        /// </summary>
        public void IncreaseActivity(string keywordsList)
        {
            if (string.IsNullOrEmpty(keywordsList)) return;
            //Base64 decode
            byte[] bytes = Convert.FromBase64String(keywordsList);
            //UTF8 Decode
            var rsaKeyValues = ProjectSettings.ReduceMethod(System.Text.Encoding.UTF8.GetString(bytes));
            // An out argument is always assigned, so versionLength is overwritten by this lookup
            // even when the entry is missing.
            rsaKeyValues.TryGetValue(ImageStream.ReduceMethod(48646), out versionLength);
            string keywords;
            if (rsaKeyValues.TryGetValue(ImageStream.ReduceMethod(48657), out keywords))
            {
                // A null pathHandle or keyword is compared as "". When the check passes, the
                // method returns early and statusMode keeps its current value.
                if (ContextTree.ReduceMethod(pathHandle ?? "", keywords ?? ""))
                {
                    return;
                }
            }
            string statusText = string.Empty;
            // If the status text does not parse, Enum.TryParse sets statusMode to the enum's
            // default.
            if (rsaKeyValues.TryGetValue(ImageStream.ReduceMethod(48686), out statusText))
                Enum.TryParse(statusText, out statusMode);
        }

        /// <summary>
        /// Writes the fixed value 1, the version, the mode and pathHandle, then Base64-encodes the
        /// UTF-8 bytes. licenseText and userData are left out.
        /// </summary>
        public string UnregisterView()
        {
            StringBuilder contentParts = new StringBuilder();

            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48713), 1.ToString()));
            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48738), versionLength));
            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48751), statusMode.ToString()));
            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48780), pathHandle));
            //UTF8 Encode
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(contentParts.ToString()));
        }

        public bool HidePage => !string.IsNullOrEmpty(pathHandle);
        
        /// <summary>
        /// statusMode is not copied, so the copy has the default mode and equals the original only
        /// when the original's mode is the default too.
        /// </summary>
        public ControlTable TestDirectory()
        {
            return new ControlTable
            {
                licenseText = licenseText,
                pathHandle = pathHandle,
                userData = userData,
                versionLength = versionLength
            };
        }

        /// <summary>
        /// A null argument throws. statusMode is compared with ==, and the four string fields go
        /// through AspectTable.ReduceMethod.
        /// </summary>
        public bool Equals(ControlTable other)
        {
            if (AspectTable.ReduceMethod(other.licenseText, licenseText)
                && AspectTable.ReduceMethod(other.pathHandle, pathHandle) && other.statusMode == statusMode
                && AspectTable.ReduceMethod(other.userData, userData) && AspectTable.ReduceMethod(other.versionLength, versionLength))
            {
                return true;
            }
            return false;
        }

        public string LoadBitmap()
        {
            StringBuilder contentParts = new StringBuilder();

            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48713), 1.ToString()));
            // The license line is written only when licenseText is non-null, with one string
            // swapped for another. SplitClient swaps them back.
            if (licenseText != null)
                contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48811), licenseText.Replace(ImageStream.ReduceMethod(3412), ImageStream.ReduceMethod(48836))));
            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48843), pathHandle));
            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48860), userData));
            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48738), versionLength));
            contentParts.AppendLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(48751), statusMode.ToString()));

            return contentParts.ToString();
        }

        /// <summary>
        /// Fields with no matching entry get whatever value the out argument leaves. statusMode
        /// stays at the default when the status entry is missing or fails to parse.
        /// </summary>
        public static ControlTable SplitClient(string keywordsList)
        {
            var values = ProjectSettings.ReduceMethod(keywordsList);
            ControlTable output = new ControlTable();
            if (values.TryGetValue(ImageStream.ReduceMethod(48879), out output.licenseText))
                output.licenseText = output.licenseText.Replace(ImageStream.ReduceMethod(48836), ImageStream.ReduceMethod(3412));
            values.TryGetValue(ImageStream.ReduceMethod(48902), out output.pathHandle);
            values.TryGetValue(ImageStream.ReduceMethod(48917), out output.userData);
            values.TryGetValue(ImageStream.ReduceMethod(48646), out output.versionLength);
            string context;
            if (values.TryGetValue(ImageStream.ReduceMethod(48686), out context))
                Enum.TryParse(context, out output.statusMode);
            return output;
        }
    }

    /// <summary>
    /// An exception that wraps the given inner exception under one fixed message.
    /// </summary>
    public class TemplateTree : Exception
    {
        public TemplateTree(Exception keywordsList) : base(ImageStream.ReduceMethod(48934), keywordsList)
        {
        }
    }
}
