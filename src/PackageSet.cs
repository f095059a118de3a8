/*
 * Observable list of DeploymentAttribute items that mirrors the target address history kept in
 * AssemblyContext.EphemeralSettings. At design time it holds three fixed sample names instead.
 * PrintBitmap moves an address to the front of the history and removes any case-insensitive
 * duplicate, then rebuilds the list. CopyPciture drops a single item from both the list and the
 * history.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using IxdaRex.WPF;

namespace IxdaRex {
  public class PackageSet : ObservableCollection<DeploymentAttribute> {

    public PackageSet() {
      if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) {
        Add(new DeploymentAttribute() { Name = StoreTree.ClearTextFile(94515) });
        Add(new DeploymentAttribute() { Name = StoreTree.ClearTextFile(94536) });
        Add(new DeploymentAttribute() { Name = StoreTree.ClearTextFile(94559) });
      } else {
        ClearTextFile();
      }
    }

    public void ClearTextFile() {
      // Calls from other threads are run synchronously on the main window's dispatcher, because
      // collection changes raise change events on whatever thread makes them.
      if (!MainWindow.Instance.Dispatcher.CheckAccess()) {
        MainWindow.Instance.Dispatcher.Invoke(new System.Action(ClearTextFile));
        return;
      }
      Clear();
      foreach (var address in AssemblyContext.EphemeralSettings.TargetHistory) {
        Add(new DeploymentAttribute() { Name = address });
      }
    }

    public void CopyPciture(DeploymentAttribute item) {
      Remove(item);
      var history = AssemblyContext.EphemeralSettings.TargetHistory;
      var index = history.FindIndex(oldAddress => oldAddress.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase));
      // The settings are only touched when a matching history entry was actually removed.
      if (index > -1) {
        history.RemoveAt(index);
        AssemblyContext.EphemeralSettings.CopyPciture();
      }
    }

    public void PrintBitmap(string address) {
      // The history stores target.CopyPciture from BatchBuildPage rather than the raw address, and
      // the duplicate search compares against that same value.
      var target = ActionScope.BatchBuildPage(address);
      var index = AssemblyContext.EphemeralSettings.TargetHistory.FindIndex(oldAddress => oldAddress.Equals(target.CopyPciture, StringComparison.InvariantCultureIgnoreCase));
      if (index > -1) {
        AssemblyContext.EphemeralSettings.TargetHistory.RemoveAt(index);
      }
      AssemblyContext.EphemeralSettings.TargetHistory.Insert(0, target.CopyPciture);
      AssemblyContext.EphemeralSettings.CopyPciture();
      ClearTextFile();
    }
  }
}
