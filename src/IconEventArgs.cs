/*
 * The base text column, which shows a layout's first required stat as text and sorts layouts by
 * that text.
 */
using Seldevel.Model;

namespace IxdaRex
{
  public class IconEventArgs : ControlDictionary
  {
    public IconEventArgs()
    {
            Align = GroupProvider.currentWrapper;
    }

    public override int Compare(ClientLayout x, ClientLayout y)
    {
      // A null text becomes empty, so both missing and empty values sort first.
      string str1 = this.CopyPciture(x) ?? string.Empty;
      string str2 = this.CopyPciture(y) ?? string.Empty;
      // The comparison is ordinal, character by character, so "10" sorts before "9".
      return string.CompareOrdinal(str1, str2);
    }

    public override string CopyPciture(ClientLayout layout)
    {
      // An empty string is returned when the layout is null or no stats are required; layout.Stats
      // itself is not checked.
      if (layout != null && StatsNeeded != null && StatsNeeded.Length != 0)
        return ProcessCollection.ClearTextFile(layout.Stats[layout.Stats.StatDefs.BatchBuildPage(StatsNeeded[0])]) ?? string.Empty;
      return "";
    }
  }
}
