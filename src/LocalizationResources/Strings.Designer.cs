// Strongly typed access to Strings.resx, written the way the resource designer writes it. The screens read these localized strings; the first commit held no resources.
namespace LocalizationResources {
    using System.Globalization;
    using System.Resources;

    internal class Strings {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("IxdaRex.LocalizationResources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Confirmation {
            get { return ResourceManager.GetString("Confirmation", resourceCulture); }
        }

        internal static string ExportAsTextDialogInFocus {
            get { return ResourceManager.GetString("ExportAsTextDialogInFocus", resourceCulture); }
        }

        internal static string InvalidTraceTarget {
            get { return ResourceManager.GetString("InvalidTraceTarget", resourceCulture); }
        }

        internal static string InvalidTraceTargetTip {
            get { return ResourceManager.GetString("InvalidTraceTargetTip", resourceCulture); }
        }

        internal static string Plural {
            get { return ResourceManager.GetString("Plural", resourceCulture); }
        }

        internal static string SentinelAssociatedSessionCount {
            get { return ResourceManager.GetString("SentinelAssociatedSessionCount", resourceCulture); }
        }

        internal static string SentinelTotalSessionCount {
            get { return ResourceManager.GetString("SentinelTotalSessionCount", resourceCulture); }
        }

        internal static string XMinutes {
            get { return ResourceManager.GetString("XMinutes", resourceCulture); }
        }

        internal static string XSeconds {
            get { return ResourceManager.GetString("XSeconds", resourceCulture); }
        }
    }
}
