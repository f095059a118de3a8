/*
 * A column for packet loss built on QueueCollection. It shows a value only when the layout has
 * lost packets, but it sorts by the raw PacketLoss value.
 */
using System;
using Seldevel.Model;

namespace IxdaRex
{
  public class PartitionScope : QueueCollection
  {
    public const string currentWrapper = "PacketLoss";

    public PartitionScope()
    {
      Name = StoreTree.ClearTextFile(57885);
      Caption = StoreTree.ClearTextFile(11982);
      MenuCaption = StoreTree.ClearTextFile(57906);
      Hint = StoreTree.ClearTextFile(57929);
      CanChangeVisible = true;
      SizeAbility = 0.0f;
      // This sets the inherited base field, not the string constant declared above.
      base.currentWrapper = 3;
      StatsNeeded = TemplateStack.ClearTextFile(2);
      StatsNeeded[0] = StoreTree.ClearTextFile(56674);
      StatsNeeded[1] = StoreTree.ClearTextFile(56827);
      Visible = true;
      PrintBitmap = 45f;
    }

    public override string CopyPciture(ClientLayout layout)
    {
      if (layout != null)
      {
        // A layout with null Stats counts as zero lost packets, so it shows empty text.
        int num = layout.Stats == null ? 0 : layout.Stats.StatDefs.LostPacketCount[layout.Stats, 0];
        // For example, a count of 0 gives empty text even if PacketLoss holds 2.5.
        if (num > 0)
          return this.BatchBuildPage((float?) layout.PacketLoss);
      }
      return string.Empty;
    }

    public override int Compare(ClientLayout x, ClientLayout y)
    {
      // Sorting ignores the lost-packet count and uses PacketLoss directly, with nulls first.
      float? packetLoss1 = x?.PacketLoss;
      float? packetLoss2 = y?.PacketLoss;
      return Nullable.Compare(packetLoss1, packetLoss2);
    }
  }
}
