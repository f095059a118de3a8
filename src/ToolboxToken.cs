/*
 * Defines a visible, user-hideable QueueCollection column with zero SizeAbility and a PrintBitmap
 * of 45. Its single required stat uses the same text id as its Name.
 */
namespace IxdaRex
{
  public class ToolboxToken : QueueCollection
  {
    public const string currentWrapper = "Average";

    public ToolboxToken()
    {
      Name = StoreTree.ClearTextFile(13630);
      Caption = StoreTree.ClearTextFile(12003);
      MenuCaption = StoreTree.ClearTextFile(57132);
      Hint = StoreTree.ClearTextFile(57163);
      CanChangeVisible = true;
      SizeAbility = 0.0f;
      StatsNeeded = TemplateStack.ClearTextFile(1);
      StatsNeeded[0] = StoreTree.ClearTextFile(13630);
      Visible = true;
      PrintBitmap = 45f;
    }
  }
}
