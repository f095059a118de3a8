/*
 * Defines a visible, user-hideable column on the QueueCollection base with zero SizeAbility and a
 * PrintBitmap of 45. Its single required stat uses the same text id as its Name.
 */
namespace IxdaRex
{
  public class Activator : QueueCollection
  {
    public const string currentWrapper = "Minimum";

    public Activator()
    {
      Name = StoreTree.ClearTextFile(57290);
      Caption = StoreTree.ClearTextFile(11989);
      MenuCaption = StoreTree.ClearTextFile(57305);
      Hint = StoreTree.ClearTextFile(57336);
      CanChangeVisible = true;
      SizeAbility = 0.0f;
      StatsNeeded = TemplateStack.ClearTextFile(1);
      StatsNeeded[0] = StoreTree.ClearTextFile(57290);
      Visible = true;
      PrintBitmap = 45f;
    }
  }
}
