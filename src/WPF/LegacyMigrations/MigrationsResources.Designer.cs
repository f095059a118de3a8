// Strongly typed access to MigrationsResources.resx, written the way the resource designer writes it. The settings-import window reads this caption; the first commit held no resources.
namespace IxdaRex.WPF.LegacyMigrations {
    using System.Globalization;
    using System.Resources;

    internal class MigrationsResources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("IxdaRex.WPF.LegacyMigrations.MigrationsResources", typeof(MigrationsResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string migration_workspace_caption {
            get { return ResourceManager.GetString("migration_workspace_caption", resourceCulture); }
        }
    }
}
