// Strongly typed access to Resources.resx, written the way the resource designer writes it. The settings-import window reads these; the first commit held no resources.
namespace IxdaRex.Properties {
    using System.Globalization;
    using System.Resources;

    internal class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("IxdaRex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string conversionConfirmation {
            get { return ResourceManager.GetString("conversionConfirmation", resourceCulture); }
        }

        internal static string truePinger {
            get { return ResourceManager.GetString("truePinger", resourceCulture); }
        }

        internal static string conversionConfirmationTitle {
            get { return ResourceManager.GetString("conversionConfirmationTitle", resourceCulture); }
        }

        internal static string conversionProgressLabel {
            get { return ResourceManager.GetString("conversionProgressLabel", resourceCulture); }
        }

        internal static string WebsiteUrlString {
            get { return ResourceManager.GetString("WebsiteUrlString", resourceCulture); }
        }
    }
}
