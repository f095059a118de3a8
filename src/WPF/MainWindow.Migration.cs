namespace IxdaRex.WPF
{
    /// <summary>The main window's migration of the earlier version's settings.</summary>
    public partial class MainWindow
    {
        partial void ShowMigration()
        {
            ImageSite.ClearOutline();
        }

        /// <summary>Offered once, when the earlier version is found.</summary>
        partial void OfferMigration()
        {
            _ = ImageSite.LoadPackage();
        }

        /// <summary>
        /// The migration is about to build and write the settings: the user's options of this
        /// window are saved first, so that what it reads back afterwards (EditEditor) holds them.
        /// </summary>
        public void ResolveStore()
        {
            TestDirectory();
        }
    }
}
