/*
 * Builds and reads 16-character license keys. CleanIcon packs product, distribution method, days
 * since baseDate, serial number and license count into nine bytes and appends a checksum byte. It
 * then pushes them through a fixed chain of ProcessStack steps keyed by one of two byte tables.
 * ClearStream runs the steps in reverse order, unpacks the same ten-byte layout into a new
 * instance and records the outcome in Status. The date properties and the SelectPackage message
 * all read the fields that ClearStream fills.
 */
using System;
using System.Linq;
using System.Text;

namespace IxdaRex
{
    /// <summary>
    /// Represents a license key.
    /// </summary>
    public class BitmapManager
    {
        /// <summary>
        /// These are the two byte tables passed to ProcessStack.SelectPackage. CleanIcon picks one
        /// by product, while ClearStream picks one by its useSecondaryKey flag. The caller must
        /// therefore ask ClearStream for the same table that CleanIcon used for that product.
        /// </summary>
        private static readonly byte[] primaryKey = System.Text.Encoding.ASCII.GetBytes("PRIMARY_KEY_PLACEHOLDER");
        private static readonly byte[] secondaryKey = System.Text.Encoding.ASCII.GetBytes("SECONDARY_KEY_PLACEHOLDER");

        /// <summary>
        /// Day zero for the two-byte Days field: CleanIcon rejects earlier dates, and ClearStream
        /// adds Days back onto it.
        /// </summary>
        private static readonly DateTime baseDate = new DateTime(1998, 1, 1);
        /// <summary>
        /// Product codes, stored as the first key byte. CleanIcon accepts only the members listed
        /// in its switch, so cancelDisposed (5) and any unnamed byte value throw there.
        /// </summary>
        [Flags]
        public enum TemplateTree : byte
        {
            wrapperCount = (1 << 1) + (1 << 2),
            addressAvailable = (1 << 0),
            lockDisposed = (1 << 1) + (1 << 0),
            containerList = 100,
            activeVersion = 101,
            previousId = 102,
            reasonCount = 103,

            colorLength = (1 << 1),
            childData = (1 << 2),
            cancelDisposed = (1 << 2) + (1 << 0),
            fontCache = (1 << 7) - 1,
        }

        /// <summary>
        /// Distribution method, stored as the second key byte; containerList and variable change
        /// which date properties return a value.
        /// </summary>
        public enum NetworkSet : byte
        {
            wrapperCount = 0,
            addressAvailable = 1,
            lockDisposed = 2,
            containerList = 3,
            activeVersion = 4,

            previousId = 100,
            reasonCount = 101,
            colorLength = 102,
            childData = 103,
            cancelDisposed = 104,
            fontCache = 105,

            variable = 150,

            rootLog = 200,
            firstWindow = 255,
        }

        /// <summary>
        /// Result of ClearStream: wrapperCount means a decoded key with a matching checksum,
        /// addressAvailable a wrong character count, lockDisposed a failed decode and containerList
        /// a checksum mismatch.
        /// </summary>
        public enum EmulatorToken
        {
            wrapperCount,
            addressAvailable,
            lockDisposed,
            containerList,
        }


        /// <summary>
        /// Private, so instances come only from ClearStream.
        /// </summary>
        private BitmapManager()
        {
        }

        public string FormattedKey { get; private set; }
        public TemplateTree Product { get; private set; }
        public NetworkSet DistMethod { get; private set; }
        public ushort Days { get; private set; }
        public uint SerialNumber { get; private set; }
        public byte LicenseCount { get; private set; }
        public byte CheckSum { get; private set; }

        public bool SplitSymbol => Status == EmulatorToken.wrapperCount;
        /// <summary>
        /// LoadConnection and SelectVector return the same value: IssuedDate when DistMethod is
        /// containerList, otherwise null.
        /// </summary>
        public DateTime? LoadConnection => DistMethod == NetworkSet.containerList ? IssuedDate : null as DateTime?;
        public bool RegisterIcon => DistMethod == NetworkSet.variable;
        public DateTime? SelectVector => DistMethod == NetworkSet.containerList ? IssuedDate : null as DateTime?;
        /// <summary>
        /// Null for containerList or variable distribution; otherwise one year after IssuedDate.
        /// </summary>
        public DateTime? DeleteAddin => DistMethod == NetworkSet.containerList || RegisterIcon ? (DateTime?)null : IssuedDate.AddYears(1);

        public EmulatorToken Status { get; private set; }
        public string SelectPackage
        {
            get
            {
                switch (Status)
                {
                case EmulatorToken.wrapperCount:
                default:
                    return "License OK";

                case EmulatorToken.addressAvailable:
                    return "License Key Invalid";

                case EmulatorToken.lockDisposed:
                    return "Processing Error! (Report problem.)";

                case EmulatorToken.containerList:
                    return "License Key Past Upgrade Eligibility Term";

                }
            }
        }
        public DateTime IssuedDate { get; private set; }

        public static string CleanIcon(
            TemplateTree product,
            NetworkSet distMethod,
            uint serialNumber,
            byte licenseCount,
            DateTime issuedDate)
        {
            // An earlier date would give a negative day count, which the UInt16 days field cannot
            // hold.
            if (issuedDate < baseDate) throw new ArgumentException($"There is no date earlier than {baseDate}.");

            byte[] table;
            switch (product)
            {
            case TemplateTree.wrapperCount:
            case TemplateTree.addressAvailable:
            case TemplateTree.lockDisposed:
            case TemplateTree.containerList:
            case TemplateTree.activeVersion:
            case TemplateTree.previousId:
            case TemplateTree.reasonCount:
            case TemplateTree.fontCache:
                table = primaryKey;
                break;

            case TemplateTree.colorLength:
            case TemplateTree.childData:
                table = secondaryKey;
                break;

            // Any other product byte is refused here, before any key bytes are built.
            default:
                throw new ArgumentException("Not valid wrapper and type combination.");
            }

            // Rounds to whole days, so a time past noon moves the key to the next day; for
            // example, 10.6 days after baseDate stores 11.
            var days = (UInt16)Math.Round((issuedDate - baseDate).TotalDays);

            // Byte 0 is the product, byte 1 the method, bytes 2-3 the days, bytes 4-7 the serial
            // number and byte 8 the license count. BitConverter uses the machine's byte order, so
            // both ends must share it.
            var fields = new byte[][]
            {
                    new[] { (byte) product },
                    new[] { (byte) distMethod },
                    // License days (2 bytes), then serial number (4 bytes)
                    BitConverter.GetBytes(days),
                    BitConverter.GetBytes(serialNumber),
                    new[] { licenseCount },
            };

            var list = fields.SelectMany(field => field).ToList();
            // The checksum over the nine field bytes becomes byte 9, giving the ten bytes that
            // ClearStream expects after decoding.
            var checksum = ProcessStack.UnregisterDisk(list.ToArray());
            list.Add(checksum);
            var bytes = list.ToArray();
            // ClearStream reverses this step order with the same 55 and 110 arguments, so a change
            // to any step or constant here needs the matching change there.
            bytes = ProcessStack.SelectPackage(bytes, table);
            bytes = ProcessStack.ListPane(55, bytes);
            bytes = ProcessStack.SearchComponent(bytes);
            bytes = ProcessStack.ListPane(110, bytes);
            bytes = ProcessStack.ClearStream(bytes);
            bytes = ProcessStack.AddPciture(bytes, 1);
            // The ASCII text of the final bytes is split into groups of four by FormatKey.
            return FormatKey(Encoding.ASCII.GetString(bytes));

        }

        public static BitmapManager ClearStream(string licenseKey, bool useSecondaryKey = false)
        {
            // Null becomes empty, which then fails the length test as addressAvailable;
            // upper-casing lets lower-case input match.
            licenseKey = licenseKey == null ? string.Empty : licenseKey.Trim().ToUpper();
            var license = new BitmapManager();
            try
            {
                var encoding = useSecondaryKey ? secondaryKey : primaryKey;
                // Keeps only letters and digits, so the hyphens and spaces of the formatted form
                // are dropped; exactly 16 characters must remain.
                var stripped = new string(licenseKey.Where(c => char.IsLetterOrDigit(c)).ToArray());
                if (stripped.Length != 16) { license.Status = EmulatorToken.addressAvailable; return license; }
                // Set before decoding, so even keys that later fail keep their formatted text.
                license.FormattedKey = FormatKey(stripped);
                var key = ProcessStack.AddPciture(Encoding.ASCII.GetBytes(stripped), -1);
                key = ProcessStack.CleanIcon(key);
                // Anything other than ten decoded bytes cannot hold the nine fields plus the
                // checksum, so it is reported as a processing error.
                if (key.Length != 10) { license.Status = EmulatorToken.lockDisposed; return license; }
                // Works back from CleanIcon's last step: 110, then SearchComponent, then 55, and
                // finally the chosen table.
                key = ProcessStack.UnregisterBitmap(110, key);
                key = ProcessStack.SearchComponent(key);
                key = ProcessStack.UnregisterBitmap(55, key);

                key = ProcessStack.SelectPackage(key, encoding);

                // Reads the same offsets that CleanIcon wrote: 0, 1, 2-3, 4-7 and 8, with the
                // checksum at 9.
                var i = 0;
                license.Product = (TemplateTree)key[i++];
                license.DistMethod = (NetworkSet)key[i++];
                license.Days = BitConverter.ToUInt16(key, i);
                i += 2;
                license.SerialNumber = BitConverter.ToUInt32(key, i);
                i += 4;
                license.LicenseCount = key[i++];

                license.CheckSum = key[i++];
                // IssuedDate falls at midnight, Days after baseDate; for example, Days 10 gives
                // baseDate plus ten days.
                license.IssuedDate = baseDate.AddDays(license.Days);
                if (license.CheckSum != ProcessStack.UnregisterDisk(key)) { license.Status = EmulatorToken.containerList; return license; }

                license.Status = EmulatorToken.wrapperCount;
            }
            catch (Exception)
            {
                // An exception from any decoding step or from parsing is reported as lockDisposed
                // instead of propagating.
                license.Status = EmulatorToken.lockDisposed;
            }
            return license;
        }

        private static string FormatKey(string key)
        {
            // Indexes 9 and 14 count the hyphens already inserted, so ABCDEFGHIJKLMNOP becomes
            // ABCD-EFGH-IJKL-MNOP.
            return key.Insert(4, "-").Insert(9, "-").Insert(14, "-");
        }
    }
}
