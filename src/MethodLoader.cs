/*
 * A wide, user-hideable column with five required stats, SizeAbility 1.5 and a PrintBitmap of 150.
 * It never reorders rows when sorted, because every comparison reports equality.
 */
namespace IxdaRex
{
  public class MethodLoader : ControlDictionary
  {
    public const string currentWrapper = "Graph";

    public MethodLoader()
    {
      Name = StoreTree.ClearTextFile(13619);
      Caption = StoreTree.ClearTextFile(58315);
      MenuCaption = StoreTree.ClearTextFile(58315);
      Hint = StoreTree.ClearTextFile(58342);
      CanChangeVisible = true;
      SizeAbility = 1.5f;
      // The array length must match the five assignments below, or the last index throws.
      StatsNeeded = TemplateStack.ClearTextFile(5);
      StatsNeeded[0] = StoreTree.ClearTextFile(57757);
      StatsNeeded[1] = StoreTree.ClearTextFile(57290);
      StatsNeeded[2] = StoreTree.ClearTextFile(57449);
      StatsNeeded[3] = StoreTree.ClearTextFile(13630);
      StatsNeeded[4] = StoreTree.ClearTextFile(56674);
      Visible = true;
      PrintBitmap = 150f;
    }

    /// <summary>
    /// Returning 0 makes every pair compare as equal, so sorting by this column imposes no order.
    /// </summary>
    public override int Compare(ClientLayout x, ClientLayout y) => 0;
  }
}
