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
    }
}
