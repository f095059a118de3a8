using IxdaRex.Shared;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace IxdaRex
{
    public class ViewScope : ObservableCollection<DatabaseSite>
    {
        public ViewScope()
        {
            // The designer gets fixed sample rows instead of reading saved settings.
            if (LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
            {
                Add(new DatabaseSite { Name = "www.target.example" });
                Add(new DatabaseSite { Name = "203.000.113.019" });
                Add(new DatabaseSite { Name = "8.8.8.8" });
            }
            else
                RefreshItems();
        }
        public void RefreshItems()
        {
            // Settings may change off the UI thread; the collection is bound to the list, so
            // rebuild it on the dispatcher.
            if (!WPF.MainWindow.Instance.Dispatcher.CheckAccess())
            {
                WPF.MainWindow.Instance.Dispatcher.Invoke(() => RefreshItems());
                return;
            }
            Clear();

            foreach (var item in MainApp.EphemeralSettings.TargetHistory)
            {
                Add(new DatabaseSite() { Name = item });
            }
        }

        public void RemoveChecked(DatabaseSite item)
        {
            Remove(item);
            var targetHistory = MainApp.EphemeralSettings.TargetHistory;
            // Matching ignores case, so the stored spelling may differ from the displayed one.
            var index = targetHistory.FindIndex(t => t.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase));

            if (index > -1)
            {
                targetHistory.RemoveAt(index);
                MainApp.EphemeralSettings.Save();
            }
        }
        public void RegisterIcon(string item)
        {
            var dbt = IdResolver.SelectPackage(item);

            // Removing any case-insensitive match before inserting at 0 keeps the history
            // most-recent first with no duplicates.
            int index = MainApp.EphemeralSettings.TargetHistory.FindIndex(t => t.Equals(dbt.LoadConnection, StringComparison.InvariantCultureIgnoreCase));
            if (index > -1)
                MainApp.EphemeralSettings.TargetHistory.RemoveAt(index);

			MainApp.EphemeralSettings.TargetHistory.Insert(0, dbt.LoadConnection);
			MainApp.EphemeralSettings.Save();
			// Rebuild so the list order matches the saved history.
			RefreshItems();
        }
    }
}
