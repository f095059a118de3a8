/*
 * A column that sorts layouts by the nullable integer value of its first required stat, reusing
 * the IconEventArgs text display.
 */
using System;
using Seldevel.Model;

namespace IxdaRex
{
  public class ConnectionTable : IconEventArgs
  {
    public ConnectionTable()
    {
            Align = GroupProvider.userDataInitialized;
    }

    public override int Compare(ClientLayout x, ClientLayout y)
    {
      // When Stats is null the fallback stat definition is never read, because the
      // null-conditional below already yields null.
      IHostStatDef statDef1 = x?.Stats == null ? SymbolScope.currentWrapper : x.Stats.StatDefs.BatchBuildPage(StatsNeeded[0]);
      int? nullable1 = x?.Stats?.GetValue<int?>(statDef1, new int?());
      IHostStatDef statDef2 = y?.Stats == null ? SymbolScope.currentWrapper : y.Stats.StatDefs.BatchBuildPage(StatsNeeded[0]);
      int? nullable2 = y?.Stats?.GetValue<int?>(statDef2, new int?());
      // Nullable.Compare puts null before any value, so layouts without Stats or without a value
      // sort first.
      return Nullable.Compare(nullable1, nullable2);
    }
  }
}
