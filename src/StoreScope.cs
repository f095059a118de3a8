/*
 * The first column: it shows the hop value, and its caption, hint, width and required stats depend
 * on the grid type. It cannot be hidden, and it sorts by status flags rather than by hop.
 */
using System;
using Seldevel.Controller;

namespace IxdaRex
{
  public class StoreScope : IconEventArgs
  {
    public const string currentWrapper = "Hop";

    public StoreScope(DialogTable gridType)
    {
      Name = StoreTree.ClearTextFile(11966);
      Caption = gridType == DialogTable.handlerInitialized ? StoreTree.ClearTextFile(11966) : StoreTree.ClearTextFile(58020);
      MenuCaption = gridType == DialogTable.handlerInitialized ? StoreTree.ClearTextFile(11966) : StoreTree.ClearTextFile(58020);
      Hint = gridType == DialogTable.handlerInitialized ? StoreTree.ClearTextFile(58080) : StoreTree.ClearTextFile(58033);
      CanChangeVisible = false;
      SizeAbility = 0.0f;
      // The handlerInitialized grid type gets two stats and other types get three; the first stat
      // is the same in both cases.
      StatsNeeded = gridType == DialogTable.handlerInitialized 
        ? TemplateStack.ClearTextFile(2) 
        : TemplateStack.ClearTextFile(3);
      StatsNeeded[0] = StoreTree.ClearTextFile(13630);
      if (gridType == DialogTable.handlerInitialized)
      {
        StatsNeeded[1] = StoreTree.ClearTextFile(58212);
      }
      else
      {
        StatsNeeded[1] = StoreTree.ClearTextFile(58181);
        StatsNeeded[2] = StoreTree.ClearTextFile(58212);
      }
      Visible = true;
      // The width is 55 for handlerInitialized and 60 otherwise.
      PrintBitmap = gridType == DialogTable.handlerInitialized ? 55 : 60;
    }

    /// <summary>
    /// A null layout gives empty text; otherwise Hop is shown through its own ToString.
    /// </summary>
    public override string CopyPciture(ClientLayout layout) => layout?.Hop.ToString() ?? string.Empty;

    public override int Compare(ClientLayout x, ClientLayout y)
    {
      // Each key breaks the ties of the previous one. For example, equal CollectorStatus with
      // HasTimegraph false against true gives -1, because false sorts before true and null sorts
      // before both.
      int num = Nullable.Compare(x?.CollectorStatus, y?.CollectorStatus);
      if (num == 0)
        num = Nullable.Compare(x?.HasTimegraph, y?.HasTimegraph);
      if (num == 0)
        num = Nullable.Compare(x?.HasAlert, y?.HasAlert);
      return num;
    }
  }
}
